-- Tables of the background service TorreTro (043) that its written-from-callers classes (issue 19)
-- read and write, beside the agent's tables of 060-atendimento.sql:
-- the audit service's file statuses and company initial load (꽀.꾂), the control
-- and the queue of the eSocial dismissal load (꽀.꽈, 꽀.꾓, 꽀.꾏, 꽀.꾀, 꽀.꼬), and the columns the
-- warnings of an action are written with (꽀.꽶, through the window's InteracaoBanco.insereAviso),
-- the Domínio Web companies and the ignored Onvio company errors (꽀.꽶).
CREATE TABLE bethadba.geauditor_status_arquivo (
  tabela varchar(128) NOT NULL,
  codigo bigint NOT NULL,
  dono bigint,
  status bigint,
  pai bigint,
  data_hora timestamp,
  PRIMARY KEY (tabela, codigo)
);

CREATE TABLE bethadba.geauditor_carga_inicial (
  codigo bigint NOT NULL,
  codi_emp bigint NOT NULL,
  status bigint NOT NULL DEFAULT 0,
  data_hora timestamp,
  PRIMARY KEY (codigo, codi_emp)
);

CREATE TABLE bethadba.geesocial_desligamento_controle (
  codigo serial PRIMARY KEY,
  inicio timestamp NOT NULL,
  fim timestamp
);

CREATE TABLE bethadba.geesocial_fila_desligamento (
  guid_evento varchar(64) NOT NULL,
  codi_emp integer NOT NULL,
  i_empregados integer,
  tipo_evento varchar(20),
  modo_envio integer NOT NULL DEFAULT 1,
  controle bigint,
  situacao integer NOT NULL DEFAULT 0,
  data_envio timestamp
);

-- The companies that use the Domínio Web module (client portal), and the companies whose Onvio
-- registration error is ignored (one row per accounting GUID), as InteracaoBanco reads and writes them.
CREATE TABLE IF NOT EXISTS bethadba.geempresas_moduloweb (
  codi_emp integer PRIMARY KEY,
  usa_dominio_web integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS bethadba.geatendimento_onvio_empresas_ignoradas (
  codigo serial PRIMARY KEY,
  codigo_acao bigint,
  guid_contabil varchar(64) NOT NULL,
  codi_emp integer,
  mensagem text,
  versao_agente varchar(20)
);

ALTER TABLE bethadba.geatendimentoacoes_avisos
  ADD COLUMN IF NOT EXISTS clausula_aviso text, ADD COLUMN IF NOT EXISTS tipo_aviso integer,
  ADD COLUMN IF NOT EXISTS data_log timestamp, ADD COLUMN IF NOT EXISTS mostrar_aviso integer,
  ADD COLUMN IF NOT EXISTS mensagem_erro text;
ALTER TABLE bethadba.geatendimentoacoes_onvio_avisos
  ADD COLUMN IF NOT EXISTS guid_contabil varchar(64), ADD COLUMN IF NOT EXISTS clausula_aviso text, ADD COLUMN IF NOT EXISTS tipo_aviso integer,
  ADD COLUMN IF NOT EXISTS data_log timestamp, ADD COLUMN IF NOT EXISTS mostrar_aviso integer,
  ADD COLUMN IF NOT EXISTS mensagem_erro text;

DO $$ BEGIN
  IF EXISTS (SELECT FROM pg_roles WHERE rolname = 'USER_DORLEVEX') THEN
    GRANT SELECT, INSERT, UPDATE, DELETE ON ALL TABLES IN SCHEMA bethadba TO "USER_DORLEVEX";
    GRANT USAGE ON ALL SEQUENCES IN SCHEMA bethadba TO "USER_DORLEVEX";
  END IF;
END $$;
