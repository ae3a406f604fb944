-- Tables of the communication agent (058) that the window and its threads read and write: the
-- agent version, the execution groups with their transfer tables, actions, errors and log, the
-- service state rows, and the DSDBA functions they call; seeded with two active groups (one to
-- the office service, one that needs no login; the second with an error) and an inactive one. The
-- agent logs in as USER_DORLEVEX (a role start.sh makes).
CREATE TABLE bethadba.geversao_agente (
  codigo integer PRIMARY KEY,
  versao_desejada varchar(20),
  versao_atual varchar(20),
  versao_atual_servico varchar(20),
  existe_versao_nova_baixada integer DEFAULT 0
);
INSERT INTO bethadba.geversao_agente VALUES (1, '9.21', '9.21', '9.21', 0);

CREATE TABLE bethadba.geatendimentogrupoexecucao (
  codigo integer PRIMARY KEY,
  descricao_grupo varchar(100),
  tipo integer NOT NULL DEFAULT 1,
  minutos integer NOT NULL DEFAULT 1,
  tipo_destino integer NOT NULL DEFAULT 1,
  ativo integer NOT NULL DEFAULT 1,
  status integer NOT NULL DEFAULT 0,
  mostra_tabpage integer NOT NULL DEFAULT 1,
  ordem_guia_agente integer NOT NULL DEFAULT 0,
  ultimo_protocolo bigint NOT NULL DEFAULT 0,
  permite_inserir_acoes integer NOT NULL DEFAULT 1
);
INSERT INTO bethadba.geatendimentogrupoexecucao (codigo, descricao_grupo, tipo, minutos, tipo_destino, ativo, status, ordem_guia_agente) VALUES
  (1, 'Processos', 1, 1, 1, 1, 1, 1),
  (16, 'Garvelia', 1, 1, 4, 1, -1, 2),
  (2, 'Folha', 1, 1, 1, 0, 0, 3);

CREATE TABLE bethadba.geatendimentotabelastransferir (
  codigo integer PRIMARY KEY,
  grupo integer NOT NULL,
  tabela varchar(128) NOT NULL DEFAULT '',
  descricao_tabela varchar(128) NOT NULL DEFAULT '',
  criador varchar(30) NOT NULL DEFAULT 'BETHADBA',
  nome_xml varchar(128) NOT NULL DEFAULT '',
  tag_pai_xml_recebimento varchar(128) NOT NULL DEFAULT '',
  possui_tabela_auxiliar integer NOT NULL DEFAULT 0,
  codigo_tabela_baixar integer NOT NULL DEFAULT 0,
  comando_carga_inicial text NOT NULL DEFAULT '',
  ordem integer NOT NULL DEFAULT 0,
  tag_id_xml integer NOT NULL DEFAULT 0,
  versao_xml integer NOT NULL DEFAULT 0,
  endpoint varchar(255) NOT NULL DEFAULT '',
  login_por_usuario integer NOT NULL DEFAULT 0,
  busca_registro_por_guid integer NOT NULL DEFAULT 0,
  usa_metodo_post integer NOT NULL DEFAULT 0,
  excluir_registros_nao_recebidos integer NOT NULL DEFAULT 0,
  tipo_retorno integer NOT NULL DEFAULT 3,
  tabela_bloco_informacoes integer NOT NULL DEFAULT 0,
  sincronia_onvio_concluida integer NOT NULL DEFAULT 0,
  filtro_consulta text NOT NULL DEFAULT '',
  filtro_consulta_pos_where text NOT NULL DEFAULT '',
  envio_assincrono integer NOT NULL DEFAULT 0,
  nome_tabela_bloco_informacoes varchar(128) NOT NULL DEFAULT '',
  upload_static_files integer NOT NULL DEFAULT 0
);
INSERT INTO bethadba.geatendimentotabelastransferir (codigo, grupo, tabela, descricao_tabela, ordem) VALUES
  (1, 1, 'GEEMPRE', 'Empresas', 1),
  (72, 16, 'GEEMPRE', 'Empresas Garvelia', 1),
  (37, 2, 'FOEMPRESAS', 'Empresas da folha', 1);

-- The columns each transfer table sends (none for the seeded tables) and the tables to download.
CREATE TABLE bethadba.geatendimentocolunastransferir (
  codigo_tabela integer NOT NULL, alias varchar(128), nome_xml varchar(128), atributo_xml integer DEFAULT 0,
  sub_query integer DEFAULT 0, conteudo_sub_query text, coluna_controle_atendimento integer DEFAULT 0,
  chave_tabela_auxiliar integer DEFAULT 0, coluna_base_64 integer DEFAULT 0, tipo_coluna integer DEFAULT 0,
  coluna_chave integer DEFAULT 0, transmitir_coluna integer DEFAULT 1, nome_parametro_coluna_controle_atendimento varchar(128),
  valor_padrao varchar(255), coluna_filtro integer DEFAULT 0, coluna_obrigatoria integer DEFAULT 0,
  codigo_tabela_pai integer DEFAULT 0, sub_query_guid_contabil text
);

-- Actions to transfer, per destination (the _ONVIO tables serve Onvio destinations), their errors
-- and warnings.
CREATE TABLE bethadba.geatendimentoacoes (
  codigo serial PRIMARY KEY,
  codigo_tabela integer NOT NULL,
  acao integer NOT NULL DEFAULT 1,
  status integer NOT NULL DEFAULT 0,
  clausula text,
  codi_emp integer DEFAULT 0,
  data_hora timestamp DEFAULT CURRENT_TIMESTAMP
);
INSERT INTO bethadba.geatendimentoacoes (codigo_tabela, status, codi_emp) VALUES (1, 0, 1), (1, 1, 1), (72, -1, 2), (37, 0, 2);
CREATE TABLE bethadba.geatendimentoacoes_onvio (LIKE bethadba.geatendimentoacoes INCLUDING DEFAULTS);

CREATE TABLE bethadba.geatendimentoacoes_erro (
  codigo serial PRIMARY KEY,
  codigo_grupo integer NOT NULL,
  codigo_tabela integer NOT NULL,
  codigo_acao integer,
  codi_emp integer,
  mensagem text,
  mostrar_aviso integer DEFAULT 1,
  data_hora_erro timestamp DEFAULT CURRENT_TIMESTAMP
);
INSERT INTO bethadba.geatendimentoacoes_erro (codigo_grupo, codigo_tabela, codigo_acao, codi_emp, mensagem)
VALUES (16, 72, 3, 2, 'Empresa sem CNPJ.');
CREATE TABLE bethadba.geatendimentoacoes_onvio_erro (LIKE bethadba.geatendimentoacoes_erro INCLUDING DEFAULTS);
CREATE TABLE bethadba.geatendimentoacoes_avisos (LIKE bethadba.geatendimentoacoes_erro INCLUDING DEFAULTS);
CREATE TABLE bethadba.geatendimentoacoes_onvio_avisos (LIKE bethadba.geatendimentoacoes_erro INCLUDING DEFAULTS);

CREATE TABLE bethadba.geatendimentolog (
  codigo serial PRIMARY KEY,
  codigo_grupo integer,
  codigo_tabela integer,
  codigo_acao bigint,
  mensagem_log text,
  data_log timestamp DEFAULT CURRENT_TIMESTAMP,
  tipo_log integer,
  pid integer,
  thread_id integer
);
INSERT INTO bethadba.geatendimentolog (codigo_grupo, codigo_tabela, codigo_acao, mensagem_log, tipo_log)
VALUES (1, 1, 2, 'Empresa 1 enviada.', 1);

-- Machines running the transmission and their internet state; the stop/start request flag.
CREATE TABLE bethadba.geatendimento_status_servico (
  i_sequencial integer,
  status_conectado integer DEFAULT 0,
  status_internet_atendimento integer DEFAULT 0,
  status_internet_integra integer DEFAULT 0,
  status_login_atendimento integer DEFAULT 0,
  status_login_integra integer DEFAULT 0,
  nome_maquina varchar(128),
  status_servico timestamp,
  pendente_atendimento integer DEFAULT 0,
  status_login_atendimento_da_legado integer DEFAULT 0
);
CREATE TABLE bethadba.geatendimento_parar_servico (parar_servico integer NOT NULL DEFAULT 0);
INSERT INTO bethadba.geatendimento_parar_servico VALUES (0);

-- Database update state shown to the agent (0 = none running).
CREATE TABLE bethadba.ausituacao_inicializacao (
  situacao integer NOT NULL DEFAULT 0,
  usuario varchar(128),
  connection_id integer
);
INSERT INTO bethadba.ausituacao_inicializacao VALUES (0, NULL, NULL);

-- The office's environment and migration stage (none yet), and the eSocial export settings.
CREATE TABLE bethadba.geatendimento_dados_escritorio (
  codigo_cliente integer,
  situacao integer DEFAULT 1,
  estagio_migracao_com_dados integer DEFAULT 0,
  estagio_migracao_com_dados_temp integer DEFAULT 0,
  data_hora_entrada_estagio_swift timestamp,
  ultimo_sequencial_nfe_disponivel_legado bigint DEFAULT 0,
  ultimo_sequencial_nfe_baixado_legado bigint DEFAULT 0,
  boxe_ativo integer DEFAULT 0
);
INSERT INTO bethadba.geatendimento_dados_escritorio (codigo_cliente, situacao) VALUES (1, 1);
CREATE TABLE bethadba.foesocial_configuracao_agente (
  exportar_xml integer DEFAULT 0,
  caminho_xml varchar(255),
  espaco_gb_minimo_exigido integer DEFAULT 1
);
INSERT INTO bethadba.foesocial_configuracao_agente VALUES (0, NULL, 1);

-- Targets of the rewrite rules in rewrite/060-atendimento.rules (CONVERT, DATEDIFF).
CREATE FUNCTION dsdba.c_integer(v text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT v::integer $$;
CREATE FUNCTION dsdba.c_varchar(v anyelement) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT v::text $$;
CREATE FUNCTION dsdba.c_datediff(unidade text, a timestamptz, b timestamptz) RETURNS bigint LANGUAGE sql IMMUTABLE AS $$
  SELECT floor(extract(epoch FROM b - a) / CASE lower(unidade) WHEN 'second' THEN 1 WHEN 'minute' THEN 60 WHEN 'hour' THEN 3600 ELSE 86400 END)::bigint $$;

CREATE FUNCTION dsdba.fg_existetabela(nome text) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN to_regclass('bethadba.' || lower(nome)) IS NULL THEN 0 ELSE 1 END $$;

DO $$ BEGIN
  IF EXISTS (SELECT FROM pg_roles WHERE rolname = 'USER_DORLEVEX') THEN
    GRANT USAGE ON SCHEMA bethadba, dsdba, public TO "USER_DORLEVEX";
    GRANT SELECT, INSERT, UPDATE, DELETE ON ALL TABLES IN SCHEMA bethadba, dsdba TO "USER_DORLEVEX";
    GRANT USAGE ON ALL SEQUENCES IN SCHEMA bethadba TO "USER_DORLEVEX";
    ALTER DEFAULT PRIVILEGES IN SCHEMA bethadba GRANT SELECT, INSERT, UPDATE, DELETE ON TABLES TO "USER_DORLEVEX";
  END IF;
END $$;

-- Versions of the accounting and payroll systems (GEPROP is shared; created only if missing).
CREATE TABLE IF NOT EXISTS bethadba.geprop ();
ALTER TABLE bethadba.geprop ADD COLUMN IF NOT EXISTS vsis_contabil varchar(20), ADD COLUMN IF NOT EXISTS vsis_folha varchar(20);
INSERT INTO bethadba.geprop (vsis_contabil) SELECT '10.5.1' WHERE NOT EXISTS (SELECT 1 FROM bethadba.geprop);
UPDATE bethadba.geprop SET vsis_folha = coalesce(vsis_folha, '10.5A-01');

-- The environment the agent talks to: the legacy office service (not Onvio, no migration).
CREATE FUNCTION dsdba.fg_is_atendimento_onvio() RETURNS integer LANGUAGE sql STABLE AS $$ SELECT 0 $$;
CREATE FUNCTION dsdba.fg_is_usuario_gerente_configurado_onvio() RETURNS integer LANGUAGE sql STABLE AS $$ SELECT 0 $$;
CREATE FUNCTION dsdba.fg_is_atendimento_em_migracao_com_dados() RETURNS integer LANGUAGE sql STABLE AS $$ SELECT 0 $$;

-- Cleanup state of the cost and employee portal data (checked by the execution thread).
CREATE TABLE bethadba.hrcustos_geral (chave integer PRIMARY KEY, status_limpeza_dados integer DEFAULT 0, data_ultima_limpeza timestamp);
INSERT INTO bethadba.hrcustos_geral VALUES (1, 0, CURRENT_TIMESTAMP);
CREATE TABLE bethadba.foportal_empregado (chave integer PRIMARY KEY, status_limpeza_dados integer DEFAULT 0, data_ultima_limpeza timestamp);
INSERT INTO bethadba.foportal_empregado VALUES (1, 0, CURRENT_TIMESTAMP);

-- Sybase's DATEADD with a unit word and '+' joining texts.
CREATE FUNCTION dsdba.c_dateadd(unidade text, n integer, d timestamptz) RETURNS timestamptz LANGUAGE sql IMMUTABLE AS $$
  SELECT d + n * ('1 ' || lower(unidade))::interval $$;
CREATE OPERATOR dsdba.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

-- The office's Onvio session (no company: not an Onvio office) and the withheld-tax notice.
CREATE TABLE bethadba.geonvio_dados_sessao_company (chave integer PRIMARY KEY, company_id uuid, possui_modulo_custos boolean DEFAULT false,
  possui_modulo_portal_empregado boolean DEFAULT false, possui_modulo_dranenex_processos boolean DEFAULT false, possui_modulo_chat boolean DEFAULT false);
INSERT INTO bethadba.geonvio_dados_sessao_company (chave) VALUES (1);
CREATE TABLE bethadba.gecontrole_imposto_retido (codigo integer PRIMARY KEY, mensagem_imposto_retido text, data_hora_ultima_consulta timestamp);
INSERT INTO bethadba.gecontrole_imposto_retido VALUES (1, NULL, CURRENT_TIMESTAMP);
CREATE TABLE bethadba.gecontrole_dranenex_processos (codigo integer PRIMARY KEY, ja_utilizou_dranenex integer DEFAULT 0, datahora_inclusao timestamp);
INSERT INTO bethadba.gecontrole_dranenex_processos VALUES (1, 0, CURRENT_TIMESTAMP);
CREATE TABLE bethadba.gecontrole_dominio_processos (codigo integer PRIMARY KEY, tem_permissao integer DEFAULT 0, data_hora_ultima_consulta timestamp);
INSERT INTO bethadba.gecontrole_dominio_processos VALUES (1, 0, CURRENT_TIMESTAMP);

-- Logs the execution thread trims.
CREATE TABLE bethadba.foesocial_log (horario timestamp, descricao text);
CREATE TABLE bethadba.efgarvelia_empresas_historico (data_operacao timestamp);
CREATE TABLE bethadba.geatendimentolog_frp (request_data timestamp);

-- The accounting program's users; GERENTE logs the agent in to the office service.
CREATE TABLE bethadba.usconfusuario (
  i_confusuario integer PRIMARY KEY, i_usuario varchar(30), tipo integer DEFAULT 0,
  usa_modulo_web integer DEFAULT 0, usava_atendimento_antes_migracao integer DEFAULT 0, usa_onvio integer DEFAULT 0,
  usuario_modulo_web varchar(128), senha_modulo_web varchar(128), login_onvio_valido boolean DEFAULT false,
  usuario_onvio varchar(128), senha_onvio varchar(128), login_onvio_modulos_valido boolean DEFAULT false
);
-- The password as the accounting program stores it: 'senha' in the coding atendimento.Criptografia reads.
INSERT INTO bethadba.usconfusuario (i_confusuario, i_usuario, usa_modulo_web, usuario_modulo_web, senha_modulo_web)
VALUES (1, 'GERENTE', 1, 'gerente', 'dABnAHEAbABmAA==');
