-- The Sybase SQL Anywhere catalogue views that 048's exclusion-table rebuild reads (DSDBA.SYSTABLE,
-- SYSUSERPERM, SYSCOLUNAS, SYSFOREIGNKEYS), answered from PostgreSQL's catalogue; the table that job
-- rewrites; two company tables joined by a foreign key, which give it an order; and the rights of
-- the login that 048's container uses (the role "USUARIO_UTILS" is made by start.sh).
CREATE VIEW dsdba.sysuserperm AS
  SELECT upper(nspname)::citext AS user_name FROM pg_namespace WHERE nspname IN ('bethadba', 'dsdba');
CREATE VIEW dsdba.systable AS
  SELECT upper(c.relname)::citext AS table_name, upper(n.nspname)::citext AS creator,
         (CASE WHEN c.relkind IN ('r', 'p') THEN 'BASE' ELSE 'VIEW' END)::citext AS table_type
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname IN ('bethadba', 'dsdba') AND c.relkind IN ('r', 'p', 'v');
CREATE VIEW dsdba.syscolunas AS
  SELECT upper(c.relname)::citext AS tname, upper(a.attname)::citext AS cname
  FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname IN ('bethadba', 'dsdba') AND c.relkind IN ('r', 'p', 'v') AND a.attnum > 0 AND NOT a.attisdropped;
CREATE VIEW dsdba.sysforeignkeys AS
  SELECT upper(f.relname)::citext AS foreign_tname, upper(fn.nspname)::citext AS foreign_creator,
         upper(p.relname)::citext AS primary_tname, upper(pn.nspname)::citext AS primary_creator
  FROM pg_constraint k
  JOIN pg_class f ON f.oid = k.conrelid JOIN pg_namespace fn ON fn.oid = f.relnamespace
  JOIN pg_class p ON p.oid = k.confrelid JOIN pg_namespace pn ON pn.oid = p.relnamespace
  WHERE k.contype = 'f';

CREATE TABLE bethadba.getabelas_exclusao_empresa (tabela varchar(128) NOT NULL, ordem integer NOT NULL);

CREATE TABLE IF NOT EXISTS bethadba.foempregados (codi_emp integer NOT NULL REFERENCES bethadba.geempre,
  i_empregados integer NOT NULL, PRIMARY KEY (codi_emp, i_empregados));
CREATE TABLE IF NOT EXISTS bethadba.foafastamentos (codi_emp integer NOT NULL, i_empregados integer NOT NULL,
  data_real date NOT NULL, PRIMARY KEY (codi_emp, i_empregados, data_real),
  FOREIGN KEY (codi_emp, i_empregados) REFERENCES bethadba.foempregados);

DO $$ BEGIN
  IF EXISTS (SELECT FROM pg_roles WHERE rolname = 'USUARIO_UTILS') THEN
    GRANT USAGE ON SCHEMA bethadba, dsdba TO "USUARIO_UTILS";
    GRANT SELECT ON ALL TABLES IN SCHEMA dsdba TO "USUARIO_UTILS";
    GRANT SELECT, INSERT, DELETE ON bethadba.getabelas_exclusao_empresa TO "USUARIO_UTILS";
  END IF;
END $$;
