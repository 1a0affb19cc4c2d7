-- The report generator's own tables in the host program's database. DAL.Connect applies this script
-- each time it connects; it creates only what is missing. Definitions and filters are kept whole as
-- the serialized object (data), with the name, ids and concurrency number beside it.
CREATE TABLE IF NOT EXISTS rg_report_definitions (
    id varchar(32) PRIMARY KEY,
    report_name varchar(80) NOT NULL,
    concurrency_id int NOT NULL,
    data bytea NOT NULL);

CREATE TABLE IF NOT EXISTS rg_report_filters (
    id varchar(32) PRIMARY KEY,
    report_id varchar(32) NOT NULL,
    filter_name varchar(80) NOT NULL,
    concurrency_id int NOT NULL,
    data bytea NOT NULL);

CREATE TABLE IF NOT EXISTS rg_company_info (
    id int PRIMARY KEY DEFAULT 1 CHECK (id = 1),
    company varchar(80) NOT NULL,
    document text,
    address_line1 text,
    address_line2 text,
    postal_code text,
    city text,
    state text,
    country text,
    person_type int NOT NULL,
    image_data bytea,
    concurrency_id int NOT NULL);
