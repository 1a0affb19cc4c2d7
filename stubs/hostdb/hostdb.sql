-- Stand-in for the HOST program's own database (its tables belong to the host, not to this project):
-- users, capital accounts, revenue/expense accounts, cost/profit centres (each a tree under the root
-- code '000'), clients, suppliers and entries (lancamentos, status R realizado, N não realizado,
-- ? pendente, E estornado), a little sample data and the login roles the host's users connect with.
-- Loaded into database hostdb by load.sh (as the postgres superuser).

CREATE ROLE hostdb_usuarios NOLOGIN;
CREATE ROLE gerente LOGIN PASSWORD 'gerente123' IN ROLE hostdb_usuarios;   -- administrator
CREATE ROLE operador LOGIN PASSWORD 'operador123' IN ROLE hostdb_usuarios; -- not an administrator

CREATE TABLE usuarios (id serial PRIMARY KEY, login varchar(63) NOT NULL UNIQUE, nome varchar(80) NOT NULL,
                       administrador boolean NOT NULL DEFAULT false);
CREATE TABLE contas (id serial PRIMARY KEY, codigo varchar(20) NOT NULL UNIQUE, cod_pai varchar(20) NOT NULL,
                     nome varchar(80) NOT NULL, inativa boolean NOT NULL DEFAULT false);
CREATE TABLE recdesps (id serial PRIMARY KEY, codigo varchar(20) NOT NULL UNIQUE, cod_pai varchar(20) NOT NULL,
                       nome varchar(80) NOT NULL, inativa boolean NOT NULL DEFAULT false);
CREATE TABLE ccustos (id serial PRIMARY KEY, codigo varchar(20) NOT NULL UNIQUE, cod_pai varchar(20) NOT NULL,
                      nome varchar(80) NOT NULL, inativa boolean NOT NULL DEFAULT false);
CREATE TABLE clientes (id serial PRIMARY KEY, nome varchar(80) NOT NULL, inativo boolean NOT NULL DEFAULT false);
CREATE TABLE fornecedores (id serial PRIMARY KEY, nome varchar(80) NOT NULL, inativo boolean NOT NULL DEFAULT false);
CREATE TABLE lancamentos (
    id serial PRIMARY KEY,
    cod_conta varchar(20) NOT NULL REFERENCES contas (codigo),
    cod_rec_desp varchar(20) NOT NULL REFERENCES recdesps (codigo),
    cod_centro_custo varchar(20) REFERENCES ccustos (codigo),
    id_cliente int REFERENCES clientes,
    id_fornecedor int REFERENCES fornecedores,
    documento varchar(30),
    valor numeric(15,2) NOT NULL,
    data date NOT NULL,
    data_referencia date NOT NULL,
    realizado char(1) NOT NULL CHECK (realizado IN ('R', 'N', '?', 'E')),
    id_usuario int NOT NULL REFERENCES usuarios,
    historico varchar(200));

INSERT INTO usuarios (login, nome, administrador) VALUES
    ('gerente', 'Maria Gerente', true), ('operador', 'João Operador', false);
INSERT INTO contas (codigo, cod_pai, nome) VALUES
    ('000', '000', 'Contas de capital'), ('100', '000', 'Caixa'), ('200', '000', 'Bancos'),
    ('201', '200', 'Banco A'), ('202', '200', 'Banco B');
INSERT INTO recdesps (codigo, cod_pai, nome, inativa) VALUES
    ('000', '000', 'Receitas e despesas', false), ('300', '000', 'Receitas', false),
    ('301', '300', 'Vendas', false), ('302', '300', 'Serviços', false), ('400', '000', 'Despesas', false),
    ('401', '400', 'Aluguel', false), ('402', '400', 'Material', false), ('403', '400', 'Telefone', true);
INSERT INTO ccustos (codigo, cod_pai, nome) VALUES
    ('000', '000', 'Centros de custo/lucro'), ('500', '000', 'Administração'), ('600', '000', 'Comercial'),
    ('601', '600', 'Loja'), ('602', '600', 'Internet');
INSERT INTO clientes (nome) VALUES ('Cliente Alfa'), ('Cliente Beta');
INSERT INTO fornecedores (nome) VALUES ('Fornecedor Gama'), ('Fornecedor Delta');
INSERT INTO lancamentos (cod_conta, cod_rec_desp, cod_centro_custo, id_cliente, id_fornecedor, documento, valor,
                         data, data_referencia, realizado, id_usuario, historico) VALUES
    ('100', '301', '601', 1, NULL, 'NF-001', 1500.00, '2024-01-10', '2024-01-05', 'R', 1, 'Venda à vista'),
    ('201', '301', '602', 2, NULL, 'NF-002', 2300.50, '2024-01-20', '2024-01-15', 'R', 2, 'Venda pela internet'),
    ('201', '302', '601', 1, NULL, 'NF-003', 800.00, '2024-02-05', '2024-01-31', 'N', 1, 'Serviço de instalação'),
    ('202', '401', '500', NULL, 1, 'REC-10', -1200.00, '2024-02-10', '2024-02-01', 'R', 1, 'Aluguel de fevereiro'),
    ('100', '402', '500', NULL, 2, 'NF-778', -350.75, '2024-02-15', '2024-02-12', '?', 2, 'Material de escritório'),
    ('202', '302', '602', 2, NULL, 'NF-004', 950.00, '2024-03-01', '2024-02-25', '?', 2, 'Serviço de manutenção'),
    ('201', '401', '500', NULL, 1, 'REC-11', -1200.00, '2024-03-10', '2024-03-01', 'N', 1, 'Aluguel de março'),
    ('100', '301', '601', 1, NULL, 'NF-005', 400.00, '2024-03-12', '2024-03-10', 'E', 1, 'Venda cancelada'),
    ('202', '403', '500', NULL, 2, NULL, -180.20, '2024-03-20', '2024-03-15', 'R', 2, 'Conta de telefone'),
    ('201', '402', '601', NULL, 2, 'NF-779', -620.00, '2024-04-02', '2024-03-28', 'N', 1, 'Material para a loja');

-- The host's users read its tables; the extension creates and uses its own tables in schema public
-- (whichever user creates them, the other users may use them).
GRANT USAGE, CREATE ON SCHEMA public TO hostdb_usuarios;
GRANT SELECT ON ALL TABLES IN SCHEMA public TO hostdb_usuarios;
ALTER DEFAULT PRIVILEGES FOR ROLE gerente, operador IN SCHEMA public
    GRANT SELECT, INSERT, UPDATE, DELETE ON TABLES TO hostdb_usuarios;
