-- Tables, functions and seed rows that the assisted-assessment panel (015, ApuracaoAssistida) reads
-- and writes. Tables other parts use too are created only if missing, with the columns added.
-- Seed: group 1501 (head office) + 1502 (branch) with CBS debits, events, requests and fiscal
-- documents of competence 10/2025; 1503, a company with no data.
CREATE SCHEMA IF NOT EXISTS sys;
CREATE TABLE IF NOT EXISTS sys.dummy (dummy_col integer NOT NULL);
INSERT INTO sys.dummy SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM sys.dummy);
CREATE SCHEMA IF NOT EXISTS melletro;
-- Sybase LESSER(a, b): the smaller of two values.
CREATE OR REPLACE FUNCTION public.lesser(a anycompatible, b anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS $$ SELECT least(a, b) $$;

ALTER TABLE bethadba.geempre ADD COLUMN IF NOT EXISTS razao_emp varchar(150), ADD COLUMN IF NOT EXISTS cgce_emp varchar(18),
  ADD COLUMN IF NOT EXISTS tins_emp integer, ADD COLUMN IF NOT EXISTS stat_emp char(1);
CREATE TABLE IF NOT EXISTS bethadba.efentradas (codi_emp integer, codi_ent integer, PRIMARY KEY (codi_emp, codi_ent));
ALTER TABLE bethadba.efentradas ADD COLUMN IF NOT EXISTS dent_ent date, ADD COLUMN IF NOT EXISTS nume_ent integer,
  ADD COLUMN IF NOT EXISTS codi_for integer, ADD COLUMN IF NOT EXISTS codi_acu integer, ADD COLUMN IF NOT EXISTS codi_esp integer;
CREATE TABLE IF NOT EXISTS bethadba.efsaidas (codi_emp integer, codi_sai integer, chave_nfe_sai varchar(44), PRIMARY KEY (codi_emp, codi_sai));
ALTER TABLE bethadba.efsaidas ADD COLUMN IF NOT EXISTS dsai_sai date, ADD COLUMN IF NOT EXISTS nume_sai integer,
  ADD COLUMN IF NOT EXISTS codi_cli integer, ADD COLUMN IF NOT EXISTS codi_acu integer, ADD COLUMN IF NOT EXISTS codi_esp integer,
  ADD COLUMN IF NOT EXISTS cancelada_sai char(1) DEFAULT 'N', ADD COLUMN IF NOT EXISTS valor_total_cbs numeric(15,2);
CREATE TABLE IF NOT EXISTS bethadba.efservicos (codi_emp integer, codi_ser integer, chave_eletronica varchar(50), dser_ser date,
  nume_ser integer, codi_cli integer, codi_acu integer, codi_esp integer, cancelada_ser char(1) DEFAULT 'N',
  valor_total_cbs numeric(15,2), PRIMARY KEY (codi_emp, codi_ser));
CREATE TABLE IF NOT EXISTS bethadba.efclientes (codi_emp integer, codi_cli integer, nome_cli varchar(150), PRIMARY KEY (codi_emp, codi_cli));
CREATE TABLE IF NOT EXISTS bethadba.effornece (codi_emp integer, codi_for integer, nome_for varchar(150), PRIMARY KEY (codi_emp, codi_for));
-- Passenger tickets (BP-e) and their key.
CREATE TABLE IF NOT EXISTS bethadba.efbilhete_passagem (codi_emp integer, i_bilhete integer, data_emissao date, data_embarque date,
  documento_final integer, codi_acu integer, codi_esp integer, valor_total_cbs numeric(15,2), PRIMARY KEY (codi_emp, i_bilhete));
CREATE TABLE IF NOT EXISTS bethadba.efbilhete_passagem_complementar (codi_emp integer, i_bilhete integer, chave_bpe varchar(44));
CREATE TABLE IF NOT EXISTS bethadba.efespecies (codi_esp integer PRIMARY KEY, codigo_modelo varchar(2));
CREATE TABLE IF NOT EXISTS bethadba.efprodutos (codi_emp integer, codi_pdi varchar(14), desc_pdi varchar(270), cncm_pdi varchar(10),
  codigo_nbs varchar(9), PRIMARY KEY (codi_emp, codi_pdi));
-- Products' event settings per validity (VIGENCIA_PDI): send the IBS/CBS event, and which one.
CREATE TABLE IF NOT EXISTS bethadba.efprodutos_vigencia (codi_emp integer, codi_pdi varchar(14), vigencia_pdi date,
  enviar_evento_ibs char(1), enviar_evento_cbs char(1), id_evento_ibs integer, id_evento_cbs integer);
-- Note items: entries (EFMVEPRO), outputs (EFMVSPRO), services (EFMVVPRO).
CREATE TABLE IF NOT EXISTS bethadba.efmvepro (codi_emp integer, codi_ent integer, nume_mep integer, codi_pdi varchar(14));
CREATE TABLE IF NOT EXISTS bethadba.efmvspro (codi_emp integer, codi_sai integer, nume_msp integer, codi_pdi varchar(14));
CREATE TABLE IF NOT EXISTS bethadba.efmvvpro (codi_emp integer, codi_ser integer, nume_mvp integer, codi_pdi varchar(14));
-- IBS and CBS of items (*_IVA) and of whole notes (*_IVA_IBS/CBS) and tickets: cClassTrib, rate, base, amount.
DO $$ DECLARE t text; BEGIN
  FOREACH t IN ARRAY ARRAY['efmvepro_ibs_iva/codi_ent integer, nume_mep integer', 'efmvepro_cbs_iva/codi_ent integer, nume_mep integer',
    'efmvspro_ibs_iva/codi_sai integer, nume_msp integer', 'efmvspro_cbs_iva/codi_sai integer, nume_msp integer',
    'efmvvpro_ibs_iva/codi_ser integer, nume_mvp integer', 'efmvvpro_cbs_iva/codi_ser integer, nume_mvp integer',
    'efentradas_iva_ibs/codi_ent integer', 'efentradas_iva_cbs/codi_ent integer', 'efsaidas_iva_ibs/codi_sai integer',
    'efsaidas_iva_cbs/codi_sai integer', 'efservicos_iva_ibs/codi_ser integer', 'efservicos_iva_cbs/codi_ser integer',
    'efbilhete_passagem_ibs/i_bilhete integer', 'efbilhete_passagem_cbs/i_bilhete integer'] LOOP
    EXECUTE format('CREATE TABLE IF NOT EXISTS bethadba.%s (codi_emp integer, %s, i_cclasstrib varchar(6), aliquota numeric(9,4), '
      'base_calculo numeric(15,2), valor numeric(15,2))', split_part(t, '/', 1), split_part(t, '/', 2));
  END LOOP; END $$;

-- Validities: accumulators (and the taxes they bear, 183 IBS, 184 CBS), tax rates, parameters,
-- the cClassTrib table and its NCM/NBS links (TIPO_VINCULO 1 NCM, 2 NBS).
CREATE TABLE IF NOT EXISTS bethadba.efacumulador_vigencia (codi_emp integer, codi_acu integer, vigencia_acu date);
CREATE TABLE IF NOT EXISTS bethadba.efacumulador_vigencia_impostos (codi_emp integer, codi_acu integer, vigencia_acu date, codi_imp integer);
CREATE TABLE IF NOT EXISTS bethadba.geimposto_vigencia (codi_emp integer, codi_imp integer, vigencia_imp date, aliq_imp numeric(9,4));
CREATE TABLE IF NOT EXISTS bethadba.efparametro_vigencia (codi_emp integer, vigencia_par date);
ALTER TABLE bethadba.efparametro_vigencia ADD COLUMN IF NOT EXISTS fato_gerador_operacoes_bilhete_passagem_eletronico char(1);
CREATE TABLE IF NOT EXISTS bethadba.efparametro_vigencia_impostos (codi_emp integer, codi_imp integer, vigencia_par date);
CREATE TABLE IF NOT EXISTS bethadba.eftabela_classificacao_tributaria_ibs_cbs (vigencia date, cclasstrib varchar(6),
  percentual_reducao_ibs numeric(7,4), percentual_reducao_cbs numeric(7,4));
CREATE TABLE IF NOT EXISTS bethadba.eftabela_vinculo_ncm_nbs_cclasstrib (vigencia date, tipo_vinculo integer, codigo_ncm_nbs varchar(14), cclasstrib varchar(6));

-- Head offices by CNPJ root (8 characters, TINS_EMP 1) or CPF/CAEPF (9, TINS_EMP 6), per validity,
-- and the API credentials of a company.
CREATE TABLE IF NOT EXISTS bethadba.geempre_centralizadora (codi_emp integer, raiz_cnpj_caepf varchar(9), tins_emp integer,
  centralizacao integer, vigencia date);
CREATE TABLE IF NOT EXISTS bethadba.geapuracao_assistida_credenciais (codi_emp integer PRIMARY KEY, client_id varchar(250), client_secret varchar(250));

-- Debits read from the assisted assessment, their CBS amounts, and the requests to the API
-- (TIPO_ARQUIVO 1 debits, 2 credits; SITUACAO 1 processing, 2 failed, 3 done; ORIGEM A automatic, M manual).
-- REGISTRO_POSTERIOR: 'S' for a debit recorded after the assessment's result (the updated balance).
CREATE TABLE IF NOT EXISTS bethadba.efapuracao_assistida_debitos (codi_emp integer, sequencial integer, data_competencia_pa date,
  data_emissao date, codigo_modelo_fiscal varchar(2), chave varchar(44), tiquete_solicitacao varchar(250),
  data_atualizacao timestamp, registro_posterior char(1) NOT NULL DEFAULT 'N', PRIMARY KEY (codi_emp, sequencial));
CREATE TABLE IF NOT EXISTS bethadba.efapuracao_assistida_debitos_cbs (codi_emp integer, sequencial integer, valor_total numeric(15,2),
  valor_extinto numeric(15,2), valor_saldo_devedor numeric(15,2), PRIMARY KEY (codi_emp, sequencial));
CREATE TABLE IF NOT EXISTS bethadba.efapuracao_assistida_comunicacao_apuracao (codi_emp integer NOT NULL,
  sequencial_solicitacao integer GENERATED BY DEFAULT AS IDENTITY (START WITH 100), competencia date, tipo_arquivo integer,
  situacao integer, origem_solicitacao char(1), data_solicitacao timestamp, data_download timestamp, usuario varchar(250),
  tiquete_solicitacao varchar(250), tiquete_download varchar(250), codigo_erro varchar(30), mensagem_erro varchar(500));
ALTER TABLE bethadba.efeventos_envio_arquivos_mensagem ADD COLUMN IF NOT EXISTS sequencial_mensagem integer;

-- Validity in force on a date (the latest one not after it).
CREATE OR REPLACE FUNCTION dsdba.d_busca_vigencia_acumulador(emp integer, acu integer, data date) RETURNS date LANGUAGE sql STABLE AS $$
  SELECT max(vigencia_acu) FROM bethadba.efacumulador_vigencia WHERE codi_emp = emp AND codi_acu = acu AND vigencia_acu <= data $$;
CREATE OR REPLACE FUNCTION dsdba.d_busca_vigencia_imposto(emp integer, imp integer, data date) RETURNS date LANGUAGE sql STABLE AS $$
  SELECT max(vigencia_imp) FROM bethadba.geimposto_vigencia WHERE codi_emp = emp AND codi_imp = imp AND vigencia_imp <= data $$;
CREATE OR REPLACE FUNCTION dsdba.d_busca_vigencia_parametro(emp integer, data date) RETURNS date LANGUAGE sql STABLE AS $$
  SELECT max(vigencia_par) FROM bethadba.efparametro_vigencia WHERE codi_emp = emp AND vigencia_par <= data $$;
CREATE OR REPLACE FUNCTION dsdba.d_busca_vigencia_produto(emp integer, pdi varchar, data date) RETURNS date LANGUAGE sql STABLE AS $$
  SELECT max(vigencia_pdi) FROM bethadba.efprodutos_vigencia WHERE codi_emp = emp AND codi_pdi = pdi AND vigencia_pdi <= data $$;
CREATE OR REPLACE FUNCTION dsdba.d_busca_vigencia_tabela_cclasstrib(data date) RETURNS date LANGUAGE sql STABLE AS $$
  SELECT max(vigencia) FROM bethadba.eftabela_classificacao_tributaria_ibs_cbs WHERE vigencia <= data $$;
CREATE OR REPLACE FUNCTION melletro.d_busca_vigencia_empresa_centralizadora_por_raiz(data date, raiz varchar, tins integer) RETURNS date
  LANGUAGE sql STABLE AS $$
  SELECT max(vigencia) FROM bethadba.geempre_centralizadora WHERE raiz_cnpj_caepf = raiz AND tins_emp = tins AND vigencia <= data $$;
-- The head office of a company on a date: the centralizing company of its root, else itself (NULL
-- when the company does not exist).
CREATE OR REPLACE FUNCTION dsdba.fg_busca_empresa_centralizadora(emp integer, data date) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT gc.codi_emp FROM bethadba.geempre e JOIN bethadba.geempre_centralizadora gc ON gc.tins_emp = e.tins_emp
      AND gc.raiz_cnpj_caepf = substring(e.cgce_emp, 1, CASE e.tins_emp WHEN 1 THEN 8 ELSE 9 END)
    WHERE e.codi_emp = emp AND gc.centralizacao = 1
      AND gc.vigencia = melletro.d_busca_vigencia_empresa_centralizadora_por_raiz(data, gc.raiz_cnpj_caepf, gc.tins_emp)
    ORDER BY gc.codi_emp LIMIT 1), (SELECT codi_emp FROM bethadba.geempre WHERE codi_emp = emp)) $$;

-- Seed rows.
INSERT INTO bethadba.geempre (codi_emp, nome_emp, razao_emp, cgce_emp, tins_emp, stat_emp) VALUES
  (1501, 'MATRIZ', 'ALFA COMERCIO LTDA', '33444555000190', 1, 'A'), (1502, 'FILIAL', 'ALFA COMERCIO LTDA FILIAL', '33444555000271', 1, 'A'),
  (1503, 'SEM MOVIMENTO', 'BETA SERVICOS LTDA', '66777888000144', 1, 'A');
INSERT INTO bethadba.geempre_centralizadora VALUES (1501, '33444555', 1, 1, '2025-01-01');
INSERT INTO bethadba.geapuracao_assistida_credenciais VALUES (1501, 'client-1501', 'secret-1501');
INSERT INTO bethadba.efparametro_vigencia_impostos VALUES (1501, 184, '2026-01-01');
INSERT INTO bethadba.efespecies VALUES (36, '55');
INSERT INTO bethadba.efclientes (codi_emp, codi_cli, nome_cli) VALUES (1501, 1, 'CLIENTE ALFA'), (1502, 1, 'CLIENTE BETA');
INSERT INTO bethadba.efacumulador_vigencia VALUES (1501, 1, '2025-01-01'), (1502, 1, '2025-01-01');
INSERT INTO bethadba.efacumulador_vigencia_impostos VALUES (1501, 1, '2025-01-01', 183), (1501, 1, '2025-01-01', 184),
  (1502, 1, '2025-01-01', 183), (1502, 1, '2025-01-01', 184);
INSERT INTO bethadba.geimposto_vigencia VALUES (1501, 183, '2025-01-01', 0.1), (1501, 184, '2025-01-01', 0.9),
  (1502, 183, '2025-01-01', 0.1), (1502, 184, '2025-01-01', 0.9);
INSERT INTO bethadba.eftabela_classificacao_tributaria_ibs_cbs VALUES ('2025-01-01', '000001', 0, 0), ('2025-01-01', '200003', 60, 60);
INSERT INTO bethadba.eftabela_vinculo_ncm_nbs_cclasstrib VALUES ('2025-01-01', 1, '22030000', '200003');
INSERT INTO bethadba.efprodutos VALUES (1501, 'P1', 'CERVEJA', '22030000', ''), (1501, 'P2', 'NOTEBOOK', '84713012', '');
INSERT INTO bethadba.efprodutos_vigencia VALUES (1501, 'P1', '2025-01-01', 'N', 'S', NULL, 211150);
-- Outputs booked: 201 (key of debit 1, items P1 right and P2 with a wrong rate), 202 (key without debit).
INSERT INTO bethadba.efsaidas (codi_emp, codi_sai, chave_nfe_sai, dsai_sai, nume_sai, codi_cli, codi_acu, codi_esp, cancelada_sai, valor_total_cbs)
  VALUES (1501, 201, '43251033444555000190550010000001011000001011', '2025-10-05', 101, 1, 1, 36, 'N', 100),
         (1502, 202, '43251033444555000271550010000001041000001041', '2025-10-08', 104, 1, 1, 36, 'N', 40);
INSERT INTO bethadba.efmvspro VALUES (1501, 201, 1, 'P1'), (1501, 201, 2, 'P2');
INSERT INTO bethadba.efmvspro_ibs_iva VALUES (1501, 201, 1, '200003', 0.04, 1000, 0.40), (1501, 201, 2, '000001', 0.1, 1000, 1.00);
INSERT INTO bethadba.efmvspro_cbs_iva VALUES (1501, 201, 1, '200003', 0.36, 1000, 3.60), (1501, 201, 2, '000001', 0.5, 1000, 5.00);
-- An entry with item P1, pending its event 211150.
INSERT INTO bethadba.effornece (codi_emp, codi_for, nome_for) VALUES (1501, 5, 'FORNECEDOR ALFA');
INSERT INTO bethadba.efentradas (codi_emp, codi_ent, dent_ent, nume_ent, codi_for, codi_acu, codi_esp) VALUES (1501, 301, '2025-10-10', 555, 5, 1, 36);
INSERT INTO bethadba.efmvepro VALUES (1501, 301, 1, 'P1');
-- Debits: 1 and 2 (result) of the head office, 3 (later record) of the branch.
INSERT INTO bethadba.efapuracao_assistida_debitos VALUES
  (1501, 1, '2025-10-01', '2025-10-05', '55', '43251033444555000190550010000001011000001011', 'T1', '2025-10-20 10:00:00', 'N'),
  (1501, 2, '2025-10-01', '2025-10-06', '55', '43251033444555000190550010000001021000001021', 'T1', '2025-10-20 10:00:00', 'N'),
  (1502, 1, '2025-10-01', '2025-10-07', '55', '43251033444555000271550010000001031000001031', 'T2', '2025-10-21 08:30:00', 'S');
INSERT INTO bethadba.efapuracao_assistida_debitos_cbs VALUES (1501, 1, 100, 0, 100), (1501, 2, 50, 50, 0), (1502, 1, 30, 10, 20);
INSERT INTO bethadba.efapuracao_assistida_comunicacao_apuracao (codi_emp, sequencial_solicitacao, competencia, tipo_arquivo, situacao,
  origem_solicitacao, data_solicitacao, data_download, tiquete_solicitacao, tiquete_download, codigo_erro, mensagem_erro) VALUES
  (1501, 1, '2025-10-01', 1, 3, 'A', '2025-10-20 09:00:00', '2025-10-20 10:00:00', 'T1', 'D1', NULL, NULL),
  (1502, 2, '2025-10-01', 1, 2, 'A', '2025-10-21 08:00:00', NULL, 'T2', NULL, 'E403', 'Credencial recusada');
-- Events of the group: 211124 rejected (with its return), 211150 and 211130 (second envio) linked, 112110 processing.
INSERT INTO bethadba.efeventos_envio_arquivos (codi_emp, i_envio, id_evento, codi_nota, situacao, tipo_ambiente, competencia, data_envio, hora_envio)
  VALUES (1501, 1, 211124, 300, 4, 1, '2025-10-01', '2025-10-21', '14:07:09'), (1501, 1, 211150, 301, 2, 1, '2025-10-01', '2025-10-21', '14:08:00'),
         (1501, 1, 211130, 303, 4, 1, '2025-10-01', '2025-10-21', '14:09:00'), (1501, 2, 211130, 303, 2, 1, '2025-10-01', '2025-10-22', '09:00:00'),
         (1502, 1, 112110, 302, 1, 1, '2025-10-01', '2025-10-22', '09:30:00');
INSERT INTO bethadba.efeventos_envio_arquivos_mensagem (codi_emp, i_envio, id_evento, codi_nota, sequencial_mensagem, codigo_mensagem,
  titulo_mensagem, descricao_mensagem) VALUES (1501, 1, 211124, 300, 1, 225, 'Rejeicao', 'Falha no schema XML do evento');
