-- Tables of the messenger chatbot bridge (029 SyleTor through 006's DbSet over 053): the actions
-- received from the messenger socket, their errors and log, the reports they ask for and the
-- system's version (GEPROP, also read elsewhere: created only if missing). Column types follow
-- 049's entities (enums as integer, GUIDs as uuid).
CREATE TABLE bethadba.gechatbot_acoes (
  guid_acao uuid PRIMARY KEY,
  guid_externo uuid,
  guid_onvio_escritorio uuid,
  guid_onvio_empresa uuid,
  dados_contato text,
  guid_relatorio uuid,
  codigo_relatorio integer,
  tempo_limite_execucao integer NOT NULL DEFAULT 0,
  situacao integer NOT NULL DEFAULT 0,
  depende_escritorio integer NOT NULL DEFAULT 0,
  parametros text,
  data_hora_recebimento_externa timestamp,
  data_hora_solicitacao_externa timestamp,
  data_hora_solicitacao_contabil timestamp,
  data_hora_inicio_processamento timestamp,
  data_hora_fim_processamento timestamp,
  conexao varchar(128),
  tipo_acao integer NOT NULL DEFAULT 0,
  guid_acao_principal uuid,
  json_resposta text,
  tipo_resposta integer NOT NULL DEFAULT 0,
  codi_agente_execucao integer,
  pid_contabil integer,
  origem_dominio_web integer NOT NULL DEFAULT 0,
  vsis_contabil varchar(20),
  asis_contabil integer NOT NULL DEFAULT 0,
  retentativas_resposta integer NOT NULL DEFAULT 0
);
-- One action concluded long ago, so that the bridge has an offset to ask the socket for.
INSERT INTO bethadba.gechatbot_acoes (guid_acao, guid_externo, situacao, data_hora_recebimento_externa, conexao)
VALUES ('00000000-0000-4000-8000-000000000001', '00000000-0000-4000-8000-000000000002', 4, '2024-01-01 00:00:00', 'Contabil');

CREATE TABLE bethadba.gechatbot_acoes_erro (
  guid_acao uuid PRIMARY KEY,
  data_hora timestamp,
  mensagem_motivo text
);

CREATE TABLE bethadba.gechatbot_log (
  codigo integer PRIMARY KEY,
  guid_acao uuid,
  tipo integer NOT NULL DEFAULT 0,
  data_hora timestamp,
  mensagem text
);

CREATE TABLE bethadba.gechatbot_relatorios (
  codigo integer PRIMARY KEY,
  guid_relatorio uuid NOT NULL,
  relatorio varchar(200),
  codigo_modulo integer NOT NULL DEFAULT 0,
  tempo_limite_execucao integer NOT NULL DEFAULT 0,
  versao_contabil varchar(20),
  possui_sub_relatorio integer NOT NULL DEFAULT 0
);
INSERT INTO bethadba.gechatbot_relatorios VALUES (1, '7e0c5d1a-7a37-4c53-9a4e-2f1c0f1e0a01', 'Balancete', 1, 300, '105100', 0);

CREATE TABLE bethadba.gechatbot_sub_relatorios (
  codigo integer PRIMARY KEY,
  codigo_relatorio integer NOT NULL,
  codigo_sub_relatorio integer NOT NULL
);

CREATE TABLE IF NOT EXISTS bethadba.geprop ();
ALTER TABLE bethadba.geprop ADD COLUMN IF NOT EXISTS vsis_contabil varchar(20), ADD COLUMN IF NOT EXISTS asis_contabil integer;
INSERT INTO bethadba.geprop (vsis_contabil, asis_contabil) SELECT '10.5.1', 0 WHERE NOT EXISTS (SELECT 1 FROM bethadba.geprop);
UPDATE bethadba.geprop SET vsis_contabil = coalesce(vsis_contabil, '10.5.1'), asis_contabil = coalesce(asis_contabil, 0);
