-- Tables of the TorreTro service (043) that the classes written from their callers for the banking,
-- consent and deletion namespaces (꼨, 꽇, 꽒) read and write: the control dates of the WebSocket
-- handlers, the participant-account parameters, chart of accounts and banking-module switch of the
-- ledger mapping, the municipalities of the registry import, the reversal debits, and the control
-- of the backup-information collection. The service's own tables are behind its hidden table
-- (a.gv); these carry only what the written classes need.
CREATE TABLE bethadba.geatendimento_datas_controle (
  chave varchar(60) PRIMARY KEY,
  data timestamp
);

CREATE TABLE bethadba.torretro_plano_contas (
  codi_emp integer NOT NULL,
  conta bigint NOT NULL,
  nome varchar(150),
  mascara varchar(60),
  classificacao varchar(60),
  ledger bigint,
  grupo bigint,
  PRIMARY KEY (codi_emp, conta)
);

CREATE TABLE bethadba.torretro_parametros_participante (
  codi_emp integer PRIMARY KEY,
  conta_cliente char(1) DEFAULT 'N',
  mascara_cliente varchar(60) DEFAULT '',
  codigo_conta_cliente char(1) DEFAULT 'N',
  usa_codigo_cliente char(1) DEFAULT 'N',
  conta_fornecedor char(1) DEFAULT 'N',
  mascara_fornecedor varchar(60) DEFAULT '',
  codigo_conta_fornecedor char(1) DEFAULT 'N',
  usa_codigo_fornecedor char(1) DEFAULT 'N',
  grupo_cliente varchar(60) DEFAULT '',
  grupo_fornecedor varchar(60) DEFAULT ''
);

CREATE TABLE bethadba.torretro_modulo_bancario (
  codi_emp integer PRIMARY KEY,
  ativo char(1) DEFAULT 'N'
);

CREATE TABLE bethadba.torretro_municipios (
  nome varchar(100) PRIMARY KEY,
  codigo varchar(10)
);

CREATE TABLE bethadba.torretro_estornos_debito (
  codigo serial PRIMARY KEY,
  data_estorno timestamp
);

CREATE TABLE bethadba.torretro_coleta_controle (
  mes date,
  objeto varchar(60),
  enviado boolean DEFAULT false,
  situacao varchar(30)
);

CREATE TABLE bethadba.torretro_notificacoes (
  codigo serial PRIMARY KEY,
  conteudo text,
  data_recebimento timestamp
);

CREATE TABLE bethadba.torretro_notificacoes_status (
  codigo serial PRIMARY KEY,
  id_notificacao integer,
  id_usuario integer,
  id_status integer,
  enviado integer DEFAULT 0
);

-- What the WebSocket handlers written from their callers (꼨꽛, 꼨꼸, 꼨꽳) receive.
CREATE TABLE bethadba.torretro_mensagens_recebidas (
  id bigserial PRIMARY KEY,
  tipo varchar(60) NOT NULL,
  data_recebimento timestamp NOT NULL,
  conteudo text
);
