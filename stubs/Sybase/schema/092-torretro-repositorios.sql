-- Tables of the background service TorreTro (043) that its repositories written from their callers
-- read and write, beside the agent's tables of 060-atendimento.sql: the chatbot data-cleanup row
-- (MultiBasesMaintenance's TB_LIMPEZA_DADOS / LimpezaDados; the columns the project maps in
-- Onvio...ChatbotDataCleanup). IF NOT EXISTS: the Onvio folder's own schema may declare it too.
CREATE TABLE IF NOT EXISTS bethadba.gechatbot_limpeza_dados (
  chave integer PRIMARY KEY,
  status_limpeza_dados integer,
  data_solicitacao_limpeza timestamp,
  data_ultima_limpeza timestamp
);
