-- The chatbot data warehouse. 031's Context maps 049's entities with their schema and names as
-- written (quoted: "BETHADBA"."GECHATBOT_ACOES"); 046's Context maps its own entities to
-- public.gechatbot_acoes and public.gechatbot_controle_requisicoes.
CREATE SCHEMA "BETHADBA";
CREATE TABLE "BETHADBA"."GECHATBOT_ACOES" (
  "GUID_ACAO" uuid PRIMARY KEY,
  "GUID_EXTERNO" uuid,
  "GUID_ONVIO_ESCRITORIO" uuid,
  "GUID_ONVIO_EMPRESA" uuid,
  "DADOS_CONTATO" text,
  "GUID_RELATORIO" uuid,
  "CODIGO_RELATORIO" integer,
  "TEMPO_LIMITE_EXECUCAO" integer NOT NULL DEFAULT 0,
  "SITUACAO" integer NOT NULL DEFAULT 0,
  "DEPENDE_ESCRITORIO" integer NOT NULL DEFAULT 0,
  "PARAMETROS" text,
  "DATA_HORA_RECEBIMENTO_EXTERNA" timestamp,
  "DATA_HORA_SOLICITACAO_EXTERNA" timestamp,
  "DATA_HORA_SOLICITACAO_CONTABIL" timestamp,
  "DATA_HORA_INICIO_PROCESSAMENTO" timestamp,
  "DATA_HORA_FIM_PROCESSAMENTO" timestamp,
  "CONEXAO" varchar(128),
  "TIPO_ACAO" integer NOT NULL DEFAULT 0,
  "GUID_ACAO_PRINCIPAL" uuid,
  "JSON_RESPOSTA" text,
  "TIPO_RESPOSTA" integer NOT NULL DEFAULT 0,
  "CODI_AGENTE_EXECUCAO" integer,
  "PID_CONTABIL" integer,
  "ORIGEM_DOMINIO_WEB" integer NOT NULL DEFAULT 0,
  "VSIS_CONTABIL" varchar(20),
  "ASIS_CONTABIL" integer NOT NULL DEFAULT 0,
  "RETENTATIVAS_RESPOSTA" integer NOT NULL DEFAULT 0
);
CREATE TABLE "BETHADBA"."GECHATBOT_CONTROLE_REQUISICOES" ("I_SEQUENCIAL" serial PRIMARY KEY, "DATA_ATUALIZACAO" timestamp);
CREATE TABLE "BETHADBA"."GECHATBOT_ESTACAO_VINCULADA" ("CODIGO" serial PRIMARY KEY, "SITUACAO_PROCESSO" integer NOT NULL DEFAULT 0,
  "DATA_HORA_ALIVE" timestamp, "HORARIO_SERVIDOR_DIFERENTE" integer NOT NULL DEFAULT 0);
CREATE TABLE "BETHADBA"."GECHATBOT_ACOES_LOG" ("CODI" serial PRIMARY KEY, "ACAO" text, "DATA_HORA_INSERCAO" timestamp NOT NULL DEFAULT LOCALTIMESTAMP);

CREATE TABLE public.gechatbot_acoes (
  codigo serial PRIMARY KEY,
  guid_onvio uuid NOT NULL,
  guid_externo uuid NOT NULL,
  guid_onvio_escritorio uuid NOT NULL,
  guid_onvio_empresa uuid NOT NULL,
  guid_contato uuid NOT NULL,
  dados_contato text,
  guid_relatorio uuid NOT NULL,
  codigo_relatorio integer,
  tempo_limite_execucao integer NOT NULL DEFAULT 0,
  situacao integer NOT NULL DEFAULT 0,
  depende_escritorio integer NOT NULL DEFAULT 0,
  parametros text,
  data_hora_solicitacao_externa timestamp,
  data_hora_solicitacao_onvio timestamp,
  data_hora_solicitacao_contabil timestamp,
  data_hora_inicio_processamento timestamp,
  data_hora_fim_processamento timestamp,
  conexao varchar(128)
);
CREATE TABLE public.gechatbot_controle_requisicoes (i_sequencial serial PRIMARY KEY, data_atualizacao timestamp);
