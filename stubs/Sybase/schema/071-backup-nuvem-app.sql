-- The cloud backup desktop agent (060) and service (028). Both log in as USUARIO_BACKUP_NUVEM, each
-- with its own password (ControleAplicacao.conectar, DadosAplicacao.SENHA_BANCO): start.sh lets that
-- role in without one, and gives it pg_read_all_data for the job's backup (pg_dump reads every schema).
-- 060 checks the password of the user GERENTE by logging in as GERENTE through GarroVio05.dll
-- (stubs/GarroVio05); both roles are made by start.sh.
-- The programs read and write the tables of 070-backup-nuvem.sql and GEPROP.
DO $$ BEGIN
  IF EXISTS (SELECT FROM pg_roles WHERE rolname = 'USUARIO_BACKUP_NUVEM') THEN
    GRANT USAGE ON SCHEMA bethadba, dsdba, public TO "USUARIO_BACKUP_NUVEM";
    GRANT SELECT, INSERT, UPDATE, DELETE ON ALL TABLES IN SCHEMA bethadba, dsdba TO "USUARIO_BACKUP_NUVEM";
    GRANT USAGE ON ALL SEQUENCES IN SCHEMA bethadba TO "USUARIO_BACKUP_NUVEM";
    ALTER DEFAULT PRIVILEGES IN SCHEMA bethadba GRANT SELECT, INSERT, UPDATE, DELETE ON TABLES TO "USUARIO_BACKUP_NUVEM";
  END IF;
END $$;
