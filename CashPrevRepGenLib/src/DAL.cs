/*
 * Data access of the report generator, on the host program's PostgreSQL database (Npgsql).
 * Connect uses the host's database, login and password, so the database itself checks the user;
 * the extension's own tables (Schema.sql, embedded) are created there when missing. The host's
 * tables (users, account trees, clients, suppliers, entries) are only read.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using MineRex;
using Npgsql;

namespace CashPrevRepGenLib
{
    public static class DAL
    {
        #region Connection and user

        private static string _ConnectionString;

        public static string AppTitle
        {
            get { return "Gerador de Relatórios"; }
        }

        public static string Login { get; private set; }
        public static string UserName { get; private set; }
        public static bool IsAdministrator { get; private set; }

        public static void Connect(string dbname, string idLogin, string userPsw)
        {
            string server = ConfigurationManager.AppSettings["DatabaseServerAddress"];
            string port = ConfigurationManager.AppSettings["Port"];
            _ConnectionString = new NpgsqlConnectionStringBuilder
            {
                Host = String.IsNullOrWhiteSpace(server) ? "localhost" : server,
                Port = String.IsNullOrWhiteSpace(port) ? NpgsqlConnection.DefaultPort : int.Parse(port),
                Database = dbname,
                Username = idLogin,
                Password = userPsw
            }.ConnectionString;

            using (var sr = new StreamReader(typeof(DAL).Assembly.GetManifestResourceStream("CashPrevRepGenLib.Schema.sql")))
                Execute(sr.ReadToEnd());

            var user = Query("SELECT nome, administrador FROM usuarios WHERE login = @login",
                             r => Tuple.Create(r.GetString(0), r.GetBoolean(1)), ("login", idLogin)).FirstOrDefault();
            Login = idLogin;
            UserName = user == null ? idLogin : user.Item1;
            IsAdministrator = user != null && user.Item2;
        }

        #endregion

        #region Company information

        public static CompanyInfo GetCompanyInfo()
        {
            return Query("SELECT company, document, address_line1, address_line2, postal_code, city, state, country, " +
                         "person_type, image_data, concurrency_id FROM rg_company_info", r =>
            {
                var c = CompanyInfo.NewCompanyInfo();
                c.Company = Str(r, 0);
                c.Document = Str(r, 1);
                c.AddressLine1 = Str(r, 2);
                c.AddressLine2 = Str(r, 3);
                c.PostalCode = Str(r, 4);
                c.City = Str(r, 5);
                c.State = Str(r, 6);
                c.Country = Str(r, 7);
                c.PersonType = (PersonType)r.GetInt32(8);
                c.ImageData = r.IsDBNull(9) ? null : (byte[])r[9];
                c.ConcurrencyId = r.GetInt32(10);
                c.MarkMeClean();
                return c;
            }).FirstOrDefault();
        }

        public static void Insert_CompanyInfo(CompanyInfo c)
        {
            Execute("INSERT INTO rg_company_info (company, document, address_line1, address_line2, postal_code, city, state, " +
                    "country, person_type, image_data, concurrency_id) VALUES (@company, @document, @address1, @address2, " +
                    "@postal, @city, @state, @country, @person, @image, @concurrency + 1)", CompanyArgs(c));
        }

        public static void Update_CompanyInfo(CompanyInfo c)
        {
            Update("UPDATE rg_company_info SET company = @company, document = @document, address_line1 = @address1, " +
                   "address_line2 = @address2, postal_code = @postal, city = @city, state = @state, country = @country, " +
                   "person_type = @person, image_data = @image, concurrency_id = @concurrency + 1 " +
                   "WHERE concurrency_id = @concurrency", CompanyArgs(c));
        }

        public static void Delete_CompanyInfo()
        {
            Execute("DELETE FROM rg_company_info");
        }

        private static (string, object)[] CompanyArgs(CompanyInfo c)
        {
            return new (string, object)[] { ("company", c.Company), ("document", c.Document), ("address1", c.AddressLine1),
                ("address2", c.AddressLine2), ("postal", c.PostalCode), ("city", c.City), ("state", c.State),
                ("country", c.Country), ("person", (int)c.PersonType), ("image", c.ImageData), ("concurrency", c.ConcurrencyId) };
        }

        #endregion

        #region Report definitions

        public static List<ReportDefinition> GetReportDefinitions()
        {
            return Query("SELECT data, concurrency_id FROM rg_report_definitions ORDER BY report_name", r =>
            {
                var rd = Util.DesserializeObject<ReportDefinition>((byte[])r[0]);
                rd.ConcurrencyId = r.GetInt32(1);
                foreach (var f in rd.Fields.Concat(rd.SortFields)) { f.MarkMeOld(); f.MarkMeClean(); }
                foreach (var g in rd.Groups.Concat(new[] { rd.GrandTotal })) { g.MarkMeOld(); g.MarkMeClean(); }
                rd.MarkMeOld();
                rd.MarkMeClean();
                return rd;
            });
        }

        public static void InsertReportDefinition(ReportDefinition rd)
        {
            Execute("INSERT INTO rg_report_definitions (id, report_name, concurrency_id, data) " +
                    "VALUES (@id, @name, @concurrency + 1, @data)", DefinitionArgs(rd));
        }

        public static void UpdateReportDefinition(ReportDefinition rd)
        {
            Update("UPDATE rg_report_definitions SET report_name = @name, concurrency_id = @concurrency + 1, data = @data " +
                   "WHERE id = @id AND concurrency_id = @concurrency", DefinitionArgs(rd));
        }

        public static void DeleteReportDefinition(string id)
        {
            Execute("DELETE FROM rg_report_filters WHERE report_id = @id; DELETE FROM rg_report_definitions WHERE id = @id", ("id", id));
        }

        private static (string, object)[] DefinitionArgs(ReportDefinition rd)
        {
            return new (string, object)[] { ("id", rd.Id), ("name", rd.ReportName), ("concurrency", rd.ConcurrencyId),
                ("data", Util.SerializeObject(rd)) };
        }

        #endregion

        #region Report filters

        public static List<ReportFilters> GetReportFilters(string reportId)
        {
            return Query("SELECT data, concurrency_id FROM rg_report_filters WHERE report_id = @report ORDER BY filter_name", r =>
            {
                var f = Util.DesserializeObject<ReportFilters>((byte[])r[0]);
                f.ConcurrencyId = r.GetInt32(1);
                f.ListasAtualizadas = false;
                f.MarkMeOld();
                f.MarkMeClean();
                return f;
            }, ("report", reportId));
        }

        public static void InsertReportFilter(ReportFilters f)
        {
            Execute("INSERT INTO rg_report_filters (id, report_id, filter_name, concurrency_id, data) " +
                    "VALUES (@id, @report, @name, @concurrency + 1, @data)", FilterArgs(f));
        }

        public static void UpdateReportFilter(ReportFilters f)
        {
            Update("UPDATE rg_report_filters SET report_id = @report, filter_name = @name, concurrency_id = @concurrency + 1, " +
                   "data = @data WHERE id = @id AND concurrency_id = @concurrency", FilterArgs(f));
        }

        public static void DeleteReporFilters(string id)
        {
            Execute("DELETE FROM rg_report_filters WHERE id = @id", ("id", id));
        }

        private static (string, object)[] FilterArgs(ReportFilters f)
        {
            return new (string, object)[] { ("id", f.Id), ("report", f.ReportId), ("name", f.FilterName),
                ("concurrency", f.ConcurrencyId), ("data", Util.SerializeObject(f)) };
        }

        #endregion

        #region Host lists

        public static colAccountInfo GetContas()
        {
            return Accounts("SELECT id, codigo, cod_pai, nome, inativa FROM contas ORDER BY codigo", AccountTypes.Patrimonio);
        }

        public static colAccountInfo GetRecDesps()
        {
            return Accounts("SELECT id, codigo, cod_pai, nome, inativa FROM recdesps ORDER BY codigo", AccountTypes.RecDesp);
        }

        public static colAccountInfo GetCCustos()
        {
            return Accounts("SELECT id, codigo, cod_pai, nome, inativa FROM ccustos ORDER BY codigo", AccountTypes.CustoLucro);
        }

        public static colAccountInfo GetClientes()
        {
            return Accounts("SELECT id, id::text, '000', nome, inativo FROM clientes ORDER BY nome", AccountTypes.Cliente);
        }

        public static colAccountInfo GetFornecedores()
        {
            return Accounts("SELECT id, id::text, '000', nome, inativo FROM fornecedores ORDER BY nome", AccountTypes.Fornecedor);
        }

        private static colAccountInfo Accounts(string sql, AccountTypes type)
        {
            var col = colAccountInfo.NewColAccountInfo();
            col.AddRange(Query(sql, r =>
            {
                var a = AccountInfo.NewAccountInfo();
                a.Id = r.GetInt32(0);
                a.Codigo = r.GetString(1);
                a.CodPai = r.GetString(2);
                a.AccountName = r.GetString(3);
                a.Inativa = r.GetBoolean(4);
                a.AccountType = type;
                a.MarkMeClean();
                return a;
            }));
            return col;
        }

        #endregion

        #region Report data

        public static ReportData GetReportData(ReportDefinition report, ReportFilters filters)
        {
            var where = new List<string> { "true" };
            var args = new List<(string, object)>();
            Action<string, string, object> add = (cond, name, value) => { where.Add(cond); args.Add((name, value)); };

            if (filters.DataIni.HasValue) add("l.data >= @dataIni", "dataIni", filters.DataIni.Value.Date);
            if (filters.DataFim.HasValue) add("l.data <= @dataFim", "dataFim", filters.DataFim.Value.Date);
            if (filters.DataRefIni.HasValue) add("l.data_referencia >= @refIni", "refIni", filters.DataRefIni.Value.Date);
            if (filters.DataRefFim.HasValue) add("l.data_referencia <= @refFim", "refFim", filters.DataRefFim.Value.Date);

            var status = new[] { filters.Realizado ? "R" : null, filters.NaoRealizado ? "N" : null,
                                 filters.Pendente ? "?" : null, filters.Estornado ? "E" : null }.Where(s => s != null).ToArray();
            if (status.Length > 0) add("l.realizado = ANY(@status)", "status", status);

            foreach (var t in new[] { Tuple.Create("cod_conta", "contas", filters.Contas, filters.ShowSubContas),
                                      Tuple.Create("cod_rec_desp", "recdesps", filters.RecDesps, filters.ShowSubRecDesps),
                                      Tuple.Create("cod_centro_custo", "ccustos", filters.CCustos, filters.ShowSubCCustos) })
            {
                var codes = Ticked(t.Item3).Select(a => a.Codigo).ToArray();
                if (codes.Length == 0) continue;
                add(t.Item4
                        ? "l." + t.Item1 + " IN (WITH RECURSIVE s(codigo) AS (SELECT codigo FROM " + t.Item2 + " WHERE codigo = ANY(@" + t.Item2 +
                          ") UNION SELECT a.codigo FROM " + t.Item2 + " a JOIN s ON a.cod_pai = s.codigo AND a.codigo <> a.cod_pai) SELECT codigo FROM s)"
                        : "l." + t.Item1 + " = ANY(@" + t.Item2 + ")",
                    t.Item2, codes);
            }

            var clientes = Ticked(filters.Clientes).Select(a => a.Id).ToArray();
            var fornecedores = Ticked(filters.Fornecedores).Select(a => a.Id).ToArray();
            if (clientes.Length + fornecedores.Length > 0)
            {
                add("(l.id_cliente = ANY(@clientes) OR l.id_fornecedor = ANY(@fornecedores))", "clientes", clientes);
                args.Add(("fornecedores", fornecedores));
            }

            if (!String.IsNullOrWhiteSpace(filters.Document)) add("l.documento = @documento", "documento", filters.Document.Trim());

            var lancamentos = Query(
                "SELECT l.id, l.cod_conta, c.nome, l.cod_rec_desp, rd.nome, l.cod_centro_custo, cc.nome, " +
                "COALESCE(l.id_cliente, l.id_fornecedor, 0), cl.nome, f.nome, l.documento, l.valor, l.data, l.data_referencia, " +
                "l.realizado, l.id_usuario, u.login, u.nome, l.historico FROM lancamentos l " +
                "JOIN contas c ON c.codigo = l.cod_conta JOIN recdesps rd ON rd.codigo = l.cod_rec_desp " +
                "LEFT JOIN ccustos cc ON cc.codigo = l.cod_centro_custo LEFT JOIN clientes cl ON cl.id = l.id_cliente " +
                "LEFT JOIN fornecedores f ON f.id = l.id_fornecedor JOIN usuarios u ON u.id = l.id_usuario " +
                "WHERE " + String.Join(" AND ", where) + " ORDER BY l.data, l.id",
                r => new Lancamento
                {
                    Id = r.GetInt32(0), CodConta = Str(r, 1), DesConta = Str(r, 2), CodRecDesp = Str(r, 3), DesMovimentacao = Str(r, 4),
                    CodCentroCusto = Str(r, 5), DesCentroDeCusto = Str(r, 6), IdParceiroComl = r.GetInt32(7), DesCliente = Str(r, 8),
                    DesFornecedor = Str(r, 9), Documento = Str(r, 10), Valor = r.GetDecimal(11), Data = r.GetDateTime(12),
                    DataReferencia = r.GetDateTime(13), Realizado = Str(r, 14), IdUsuario = r.GetInt32(15), IdLogin = Str(r, 16),
                    DesUsuario = Str(r, 17), Historico = Str(r, 18)
                }, args.ToArray());

            var company = Query("SELECT company, image_data FROM rg_company_info",
                                r => new CompanyInfoRpt { Company = Str(r, 0), ImageData = r.IsDBNull(1) ? null : (byte[])r[1] }).FirstOrDefault();

            return new ReportData
            {
                Lancamentos = lancamentos,
                CompanyInfo = company ?? new CompanyInfoRpt { Company = "" },
                ReportTitle = report.ReportName,
                DataIni = filters.DataIni, DataFim = filters.DataFim,
                RefDataIni = filters.DataRefIni, RefDataFim = filters.DataRefFim,
                UserName = UserName,
                HasWarnings = !IsAdministrator,
                ReportDefData = report.GenerateDefStream()
            };
        }

        private static IEnumerable<AccountInfo> Ticked(colAccountInfo col)
        {
            return col == null ? Enumerable.Empty<AccountInfo>()
                               : col.Where(a => a.IsChecked).Concat(col.SelectMany(a => Ticked(a.Children)));
        }

        #endregion

        #region Helpers

        private static string Str(NpgsqlDataReader r, int i)
        {
            return r.IsDBNull(i) ? "" : r.GetString(i);
        }

        private static NpgsqlCommand Command(NpgsqlConnection cn, string sql, (string, object)[] args)
        {
            var cmd = new NpgsqlCommand(sql, cn);
            foreach (var a in args) cmd.Parameters.AddWithValue(a.Item1, a.Item2 ?? DBNull.Value);
            return cmd;
        }

        private static int Execute(string sql, params (string, object)[] args)
        {
            using (var cn = new NpgsqlConnection(_ConnectionString))
            {
                cn.Open();
                using (var cmd = Command(cn, sql, args)) return cmd.ExecuteNonQuery();
            }
        }

        private static void Update(string sql, params (string, object)[] args)
        {
            if (Execute(sql, args) == 0)
                throw new DBConcurrencyException("Os dados foram alterados ou excluídos por outro usuário. Carregue-os novamente antes de salvar.");
        }

        private static List<T> Query<T>(string sql, Func<NpgsqlDataReader, T> map, params (string, object)[] args)
        {
            var list = new List<T>();
            using (var cn = new NpgsqlConnection(_ConnectionString))
            {
                cn.Open();
                using (var cmd = Command(cn, sql, args))
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) list.Add(map(r));
            }
            return list;
        }

        #endregion
    }
}
