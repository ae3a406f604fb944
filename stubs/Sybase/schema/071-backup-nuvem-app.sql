-- The cloud backup desktop agent (060). It logs in as USUARIO_BACKUP_NUVEM (its password is the
-- placeholder in ControleAplicacao.conectar) and checks the password of the user GERENTE by
-- logging in as GERENTE through GarroVio05.dll (stubs/GarroVio05); both roles are made by start.sh.
-- The agent reads and writes the tables of 070-backup-nuvem.sql and GEPROP.
DO $$ BEGIN
  IF EXISTS (SELECT FROM pg_roles WHERE rolname = 'USUARIO_BACKUP_NUVEM') THEN
    GRANT USAGE ON SCHEMA bethadba, dsdba, public TO "USUARIO_BACKUP_NUVEM";
    GRANT SELECT, INSERT, UPDATE, DELETE ON ALL TABLES IN SCHEMA bethadba, dsdba TO "USUARIO_BACKUP_NUVEM";
    GRANT USAGE ON ALL SEQUENCES IN SCHEMA bethadba TO "USUARIO_BACKUP_NUVEM";
    ALTER DEFAULT PRIVILEGES IN SCHEMA bethadba GRANT SELECT, INSERT, UPDATE, DELETE ON TABLES TO "USUARIO_BACKUP_NUVEM";
  END IF;
END $$;
