-- Tables of the BETHADBA owner that the invoice events parts (039, 019) read and write, with one
-- pending event 211124 (company 1, envio 1, note 100) for the README's example run.
ALTER TABLE bethadba.geempre ADD COLUMN IF NOT EXISTS cgce_emp varchar(18), ADD COLUMN IF NOT EXISTS esta_emp char(2);
UPDATE bethadba.geempre SET cgce_emp = '11.222.333/0001-81', esta_emp = 'RS' WHERE codi_emp = 1;

-- Version sent as verAplic (VSIS_CONTABIL-ASIS_CONTABIL). Tables other parts read too are created
-- only if missing.
CREATE TABLE IF NOT EXISTS bethadba.geprop ();
ALTER TABLE bethadba.geprop ADD COLUMN IF NOT EXISTS vsis_contabil varchar(20), ADD COLUMN IF NOT EXISTS asis_contabil integer;
INSERT INTO bethadba.geprop (vsis_contabil, asis_contabil) SELECT '10.5.1', 0 WHERE NOT EXISTS (SELECT 1 FROM bethadba.geprop);

-- Environment of each company's events: 1 homologation, 2 production.
CREATE TABLE IF NOT EXISTS bethadba.efparametro (codi_emp integer PRIMARY KEY, tipo_ambiente_eventos_nfe integer);
INSERT INTO bethadba.efparametro VALUES (1, 1);

CREATE TABLE IF NOT EXISTS bethadba.efentradas (codi_emp integer, codi_ent integer, chave_nfe_ent varchar(44), PRIMARY KEY (codi_emp, codi_ent));
CREATE TABLE IF NOT EXISTS bethadba.efsaidas (codi_emp integer, codi_sai integer, chave_nfe_sai varchar(44), data_entrega date, PRIMARY KEY (codi_emp, codi_sai));
CREATE TABLE IF NOT EXISTS bethadba.effornece (codi_emp integer, codi_for integer, nome_for varchar(150), PRIMARY KEY (codi_emp, codi_for));
CREATE TABLE IF NOT EXISTS bethadba.efclientes (codi_emp integer, codi_cli integer, nome_cli varchar(150), PRIMARY KEY (codi_emp, codi_cli));
-- Tax balances by simulation date; codes 183 (IBS) and 184 (CBS) mark a closed period.
CREATE TABLE IF NOT EXISTS bethadba.efsdoimp (codi_emp integer, codi_imp integer, data_sim date);

-- One event per company, envio, event type and note. SITUACAO: 1 pending, 2 received and linked,
-- 3 received not linked, 4 rejected, 6 sending, 7 and 8 cancelled (from 2 and 3).
CREATE TABLE bethadba.efeventos_envio_arquivos (
  codi_emp integer, i_envio integer, id_evento integer, codi_nota integer,
  situacao integer NOT NULL DEFAULT 1, tipo_ambiente integer, competencia date,
  data_envio date, hora_envio time,
  i_envio_origem integer, id_evento_origem integer, i_envio_cancelamento integer, data_cancelamento date,
  PRIMARY KEY (codi_emp, i_envio, id_evento, codi_nota));

-- Items of an event; TIPO_NOTA 'E' entry note (EFENTRADAS), 'S' output note (EFSAIDAS).
CREATE TABLE bethadba.efeventos_envio_arquivos_detalhamento (
  codi_emp integer, i_envio integer, id_evento integer, codi_nota integer,
  sequencial_evento integer, sequencial_item integer, tipo_nota char(1),
  codi_pdi varchar(20), sequencial_estoque integer, qtde numeric(15,4), unidade varchar(6),
  valor_ibs numeric(15,2), valor_cbs numeric(15,2),
  valor_proporcional_ibs numeric(15,2), valor_proporcional_cbs numeric(15,2),
  numero_documento bigint, codi_for_cli integer);

-- Files of an event: TIPO_ARQUIVO 'E' the event sent, 'R' the authority's return.
CREATE TABLE bethadba.efeventos_envio_arquivos_xml (
  codi_emp integer, i_envio integer, id_evento integer, codi_nota integer,
  tipo_arquivo char(1), nome_arquivo varchar(200), arquivo_xml bytea);

CREATE TABLE bethadba.efeventos_envio_arquivos_mensagem (
  codi_emp integer, i_envio integer, id_evento integer, codi_nota integer,
  codigo_mensagem integer, titulo_mensagem varchar(100), descricao_mensagem varchar(500));

INSERT INTO bethadba.effornece VALUES (1, 7, 'FORNECEDOR EXEMPLO LTDA');
INSERT INTO bethadba.efentradas VALUES (1, 100, '43251011222333000181550010000001231000001230');
INSERT INTO bethadba.efeventos_envio_arquivos (codi_emp, i_envio, id_evento, codi_nota, situacao, tipo_ambiente, competencia)
  VALUES (1, 1, 211124, 100, 1, 1, '2025-10-01');
INSERT INTO bethadba.efeventos_envio_arquivos_detalhamento
  (codi_emp, i_envio, id_evento, codi_nota, sequencial_evento, sequencial_item, tipo_nota, qtde, unidade, valor_ibs, valor_cbs, numero_documento, codi_for_cli)
  VALUES (1, 1, 211124, 100, 1, 1, 'E', 2, 'UN', 10.50, 20.25, 123, 7);
