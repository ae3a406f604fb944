-- Tables of the chatbot execution agent (047) beside the chatbot's actions (030-chatbot.sql): the
-- agents registered by MAC address, the shared request-lock row, the agent's version and update
-- state, the execution-control (alive) row and the server state row (STATUS) with the wait before a
-- restart. Column types follow 049's entities (enums as integer).
CREATE TABLE bethadba.gechatbot_agente_execucao (
  codi integer PRIMARY KEY,
  ultima_execucao timestamp,
  mac_address varchar(40)
);

CREATE TABLE bethadba.gechatbot_controle_requisicoes (
  i_sequencial integer PRIMARY KEY,
  data_atualizacao timestamp
);

CREATE TABLE bethadba.gechatbot_versao (
  codigo integer PRIMARY KEY,
  versao_atual varchar(20),
  versao_desejada varchar(20),
  existe_versao_baixada integer NOT NULL DEFAULT 0,
  executando_atualizacao integer NOT NULL DEFAULT 0
);
INSERT INTO bethadba.gechatbot_versao VALUES (1, '1.0.0.0', '1.0.0.0', 0, 0);

CREATE TABLE bethadba.gechatbot_estacao_vinculada (
  codigo integer PRIMARY KEY,
  situacao_processo integer NOT NULL DEFAULT 0,
  data_hora_alive timestamp,
  horario_servidor_diferente integer NOT NULL DEFAULT 0
);

CREATE TABLE bethadba.gechatbot_status (
  estado integer PRIMARY KEY,
  tempo_espera integer
);
