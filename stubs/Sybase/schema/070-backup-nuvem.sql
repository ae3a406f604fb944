-- The cloud backup service (028): the tables whose column names the code itself spells (the BR_*
-- column constants of the backup, settings, notification and station rows, and the plain SQL of
-- ControleBanco), with one settings, notification and station row and one scheduled full backup
-- due at load time. The schedule, version, client, stop-request, send-queue and log tables are not
-- here: their column names sit only in the hidden string tables (Texto, Textos, a.m).
CREATE TABLE bethadba.gebackup_nuvem_backups (
  sequencial uuid PRIMARY KEY,
  situacao integer NOT NULL DEFAULT 0,
  data_hora_agendada timestamp,
  tipo integer,
  prazo integer,
  caminho_arquivo_resultado varchar(500),
  tamanho_arquivo bigint,
  hash_arquivo_resultado varchar(100),
  senha_arquivo_compactado varchar(100),
  quantidade_tentativa_reenvio integer NOT NULL DEFAULT 0,
  data_hora_ultima_mudanca_situacao timestamp,
  upload_id varchar(500),
  hash_arquivo_s3 varchar(100),
  adaptar_upload_s3 integer NOT NULL DEFAULT 0
);
INSERT INTO bethadba.gebackup_nuvem_backups (sequencial, situacao, data_hora_agendada, tipo, prazo, adaptar_upload_s3)
  VALUES ('6f1d2c3b-0a4e-4b8f-9c7d-5e6f7a8b9c0d', 0, date_trunc('minute', localtimestamp), 2, 1, 3);

CREATE TABLE bethadba.gebackup_nuvem_configuracoes (
  codigo integer PRIMARY KEY,
  limitar_memoria_validacao integer NOT NULL DEFAULT 0,
  memoria_maxima_validacao integer NOT NULL DEFAULT 0,
  limitar_velocidade_envio integer NOT NULL DEFAULT 0,
  velocidade_maxima_envio integer NOT NULL DEFAULT 0,
  salvar_copia_local integer NOT NULL DEFAULT 0,
  tipo_caminho_copia_local integer NOT NULL DEFAULT 0,
  definir_caminho_temporario integer NOT NULL DEFAULT 0,
  caminho_temporario varchar(500),
  caminho_copia_local varchar(500),
  nome_usuario_caminho_rede varchar(100),
  senha_usuario_caminho_rede varchar(100)
);
INSERT INTO bethadba.gebackup_nuvem_configuracoes (codigo) VALUES (1);

CREATE TABLE bethadba.gebackup_nuvem_notificacoes_configuracao (
  codigo integer PRIMARY KEY,
  backup_sucesso integer NOT NULL DEFAULT 0,
  backup_erro integer NOT NULL DEFAULT 0,
  erro_envio integer NOT NULL DEFAULT 0,
  email_destino varchar(1000),
  email_copia varchar(1000)
);
INSERT INTO bethadba.gebackup_nuvem_notificacoes_configuracao (codigo) VALUES (1);

CREATE TABLE bethadba.gebackup_nuvem_estacao_vinculada (
  codigo integer PRIMARY KEY,
  nome_estacao varchar(100),
  modo_inicializacao integer NOT NULL DEFAULT 0,
  situacao_processo integer NOT NULL DEFAULT 0,
  data_hora_alive timestamp
);
INSERT INTO bethadba.gebackup_nuvem_estacao_vinculada (codigo) VALUES (1);

-- The accounting program's audit start-up flag (shared, created only if missing): the stop/pause
-- thread tells a pause for the audit from one for a database update by it
-- (ControleBanco.isAuditoriaProcessando).
CREATE TABLE IF NOT EXISTS bethadba.ausituacao_inicializacao (situacao integer NOT NULL DEFAULT 0, usuario varchar(128), connection_id integer);
INSERT INTO bethadba.ausituacao_inicializacao (situacao) SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM bethadba.ausituacao_inicializacao);

-- GEPROP is shared (created only if missing): the payroll version and both build numbers.
CREATE TABLE IF NOT EXISTS bethadba.geprop ();
ALTER TABLE bethadba.geprop ADD COLUMN IF NOT EXISTS vsis_contabil varchar(20), ADD COLUMN IF NOT EXISTS vsis_folha varchar(20),
  ADD COLUMN IF NOT EXISTS asis_contabil integer, ADD COLUMN IF NOT EXISTS asis_folha integer;
INSERT INTO bethadba.geprop (vsis_contabil) SELECT '10.5.1' WHERE NOT EXISTS (SELECT 1 FROM bethadba.geprop);
UPDATE bethadba.geprop SET asis_contabil = coalesce(asis_contabil, 0), asis_folha = coalesce(asis_folha, 0);

-- Sybase's sa_conn_list() (the connection numbers) and CONNECTION_PROPERTY('Userid', n).
CREATE FUNCTION public.sa_conn_list() RETURNS TABLE (number bigint, userid citext) LANGUAGE sql STABLE AS $$
  SELECT number, userid FROM public.sa_conn_info() $$;
CREATE FUNCTION public.connection_property(nome text, numero bigint) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE lower(nome) WHEN 'userid' THEN (SELECT userid::text FROM public.sa_conn_info() WHERE number = numero) END $$;

-- DB_PROPERTY('File') and DB_PROPERTY('LogName'): the database and log files of a backup, named as
-- the backup helper stand-in (stubs/UtilSyb) writes them.
CREATE FUNCTION public.db_property(nome text) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE lower(nome) WHEN 'file' THEN current_database() || '.db' WHEN 'logname' THEN current_database() || '.log' END $$;
