-- Stands in for the parts of the Sybase SQL Anywhere catalogue that the jobs read: the owners
-- BETHADBA and DSDBA, DSDBA.DUMMY, the property functions and the sa_* system procedures, answered
-- from PostgreSQL's own catalogue. Sybase compares names case-insensitively, hence citext.
CREATE EXTENSION IF NOT EXISTS citext;
CREATE SCHEMA bethadba;
CREATE SCHEMA dsdba;

CREATE TABLE dsdba.dummy (dummy_col integer NOT NULL);
INSERT INTO dsdba.dummy VALUES (0);

-- One row per database: Number, Alias.
CREATE FUNCTION public.sa_db_info() RETURNS TABLE (number bigint, alias citext) LANGUAGE sql STABLE AS $$
  SELECT oid::bigint, datname::citext FROM pg_database WHERE NOT datistemplate $$;

-- One row per client connection to the server: Number, UserID, DBNumber.
CREATE FUNCTION public.sa_conn_info() RETURNS TABLE (number bigint, userid citext, dbnumber bigint) LANGUAGE sql STABLE AS $$
  SELECT pid::bigint, usename::citext, datid::bigint FROM pg_stat_activity WHERE backend_type = 'client backend' $$;

-- Connections per user of one database.
CREATE FUNCTION dsdba.ds_users_conected(dbnumber bigint) RETURNS TABLE (username citext, numconn bigint) LANGUAGE sql STABLE AS $$
  SELECT userid, count(*) FROM public.sa_conn_info() c WHERE c.dbnumber = $1 GROUP BY userid $$;

CREATE FUNCTION dsdba.c_connection_property(name text) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE lower(name)
    WHEN 'dbnumber' THEN (SELECT oid::text FROM pg_database WHERE datname = current_database())
    WHEN 'authenticated' THEN 'No' END $$;

-- File and page sizes: FILESIZE is in pages of PAGESIZE bytes.
CREATE FUNCTION dsdba.c_db_property(name text) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE lower(name)
    WHEN 'pagesize' THEN current_setting('block_size')
    WHEN 'filesize' THEN (pg_database_size(current_database()) / current_setting('block_size')::bigint)::text
    WHEN 'authenticated' THEN 'No' END $$;

-- The transaction log ('translog') is PostgreSQL's write-ahead log.
CREATE FUNCTION dsdba.c_db_extended_property(name text, arg text DEFAULT NULL) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE
    WHEN lower(name) = 'filesize' AND lower(arg) = 'translog'
      THEN ((SELECT coalesce(sum(size), 0)::bigint FROM pg_ls_waldir()) / current_setting('block_size')::bigint)::text
    WHEN lower(name) = 'filesize' THEN dsdba.c_db_property(name)
    WHEN lower(name) = 'pagesize' THEN current_setting('block_size') END $$;
