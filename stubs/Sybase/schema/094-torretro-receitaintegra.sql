-- Tables of the background service TorreTro (043) that the Receita Integra LGPD message repository
-- (apiReceitaIntegra) drains, in the schema its SQL names: the pending e-CPF/e-CNPJ credential
-- updates and the assisted-assessment requests, with the columns its queries read and write.
CREATE SCHEMA IF NOT EXISTS dbserviconline;
CREATE TABLE IF NOT EXISTS dbserviconline.ger_certificado_ncontri (
  cer_ncr_codigo bigint PRIMARY KEY,
  cer_ncr_codigo_contctt varchar(6),
  cer_ncr_cpf_cnpj_estbl varchar(14),
  cer_ncr_arquivo_pfx_b64 text,
  cer_ncr_senha varchar(255),
  cer_ncr_situacao integer DEFAULT 0
);
CREATE TABLE IF NOT EXISTS dbserviconline.gec_contab_apur_assist_acao (
  contb_apur_assist_acao_nmr_seq integer,
  contb_apur_assist_acao_parcela integer,
  contb_apur_assist_acao_dat_atu timestamp,
  contb_apur_assist_acao_cnpj_clnt text,
  contb_apur_assist_acao_cod_status integer,
  contb_apur_assist_acao_nmr_controle varchar(255),
  contb_apur_assist_acao_jsn_resp_censo text,
  PRIMARY KEY (contb_apur_assist_acao_nmr_seq, contb_apur_assist_acao_parcela)
);
