-- Tables of the background service TorreTro (043), beside the agent's tables of 060-atendimento.sql,
-- that the project's given SQL reads and writes (InteracaoBanco): the companies that use the Domínio
-- Web module (client portal), the companies whose Onvio registration error is ignored (one row per
-- accounting GUID), and the columns the warnings of an action are written with (insereAviso).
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
