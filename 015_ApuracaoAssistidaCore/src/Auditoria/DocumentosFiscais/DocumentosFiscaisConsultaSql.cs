/*
 * Builds the native SQL commands for the fiscal-document audit and binds their arguments. Most
 * commands share one CTE chain, BlocoComum. It gathers item rows from entries, outputs, services
 * and passenger tickets and marks each item divergent or checked against default rates, reductions
 * and NCM/NBS links. It then ranks documents and items, and a tail query appended to it returns
 * totals, a page, an item batch, one item or the models. Company codes are written into the SQL
 * text as formatted integers, while every other value travels as a positional argument added in
 * the order of its ? marker. Batch and detail calls first parse a movement|company|code document
 * key, as produced by the same SQL, and reject it unless its company is in the allowed list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Auditoria.DocumentosFiscais
{
    /// <summary>Monta os comandos nativos de auditoria. Todo valor informado pelo utilizador segue por Arguments, nunca na montagem da consulta.</summary>
    internal static class DocumentosFiscaisConsultaSql
    {
        /// <summary>
        /// Number of items shown per document on a page. The CaudaPagina tail repeats it as the
        /// literal 5 in R.ORDEM_ITEM &lt;= 5, because this constant is never inserted into the SQL
        /// text.
        /// </summary>
        public const int ItensPorDocumentoNaPagina = 5;
        /// <summary>
        /// Dates are sent as invariant yyyy-MM-dd text, which the SQL turns back into DATE through
        /// CAST(? AS DATE).
        /// </summary>
        private const string FormatoData = "yyyy-MM-dd";
        /// <summary>
        /// Replaced in the SQL text by the list built by MontarListaEmpresas; it is the only value
        /// spliced into a query rather than bound as an argument.
        /// </summary>
        private const string MarcadorEmpresas = "{EMPRESAS}";
        /// <summary>
        /// Upper bound for the internal document code when no single document is targeted. Together
        /// with the lower bound 0, the BETWEEN on CHAVE_INI and CHAVE_FIM admits every non-negative
        /// code.
        /// </summary>
        private const int ChaveSemLimiteFinal = int.MaxValue;
        /// <summary>
        /// CTE chain ending in R; each tail appended after it reads L, U or R. P turns the first
        /// eleven ? markers into one typed row, so BindBloco must add its arguments in this order,
        /// and an empty text value switches its filter off. L unions entries (E), outputs (S),
        /// services (V) and tickets (B, labelled Saidas); a document without item rows falls back
        /// to the header tax tables with ID_ITEM 0. U marks an item divergent when its rate, with
        /// null counted as 0, differs from ROUND(default*(100-LESSER(reduction,100))/100,2):
        /// default 0.10 with reduction 60 expects 0.04. F takes SIT_DOC from all items before the
        /// item filter.
        /// </summary>
        private const string BlocoComum = @"
WITH
P AS (
	SELECT CAST(? AS DATE)        AS DATA_INI,
		   CAST(? AS DATE)        AS DATA_FIM,
		   CAST(? AS DATE)        AS DATA_REF,
		   CAST(? AS VARCHAR(10)) AS MOVIMENTACAO,
		   CAST(? AS VARCHAR(2))  AS MODELO,
		   CAST(? AS VARCHAR(10)) AS SITUACAO,
		   CAST(? AS VARCHAR(14)) AS NCM_NBS,
		   CAST(? AS VARCHAR(9))  AS DOCUMENTO,
		   CAST(? AS VARCHAR(1))  AS CHAVE_MOV,
		   CAST(? AS INTEGER)     AS CHAVE_INI,
		   CAST(? AS INTEGER)     AS CHAVE_FIM
	FROM SYS.DUMMY
),
AV AS (
	SELECT A.CODI_EMP, A.CODI_ACU, A.VIGENCIA_INI,
		   COALESCE(A.VIGENCIA_PROXIMA, CAST('9999-12-31' AS DATE)) AS VIGENCIA_FIM,
		   MAX(CASE WHEN I.CODI_IMP = 183 THEN 1 ELSE 0 END) AS TEM_IBS,
		   MAX(CASE WHEN I.CODI_IMP = 184 THEN 1 ELSE 0 END) AS TEM_CBS
	FROM (SELECT V.CODI_EMP, V.CODI_ACU, V.VIGENCIA_ACU AS VIGENCIA_INI,
				 MIN(V.VIGENCIA_ACU) OVER (PARTITION BY V.CODI_EMP, V.CODI_ACU ORDER BY V.VIGENCIA_ACU
										   ROWS BETWEEN 1 FOLLOWING AND 1 FOLLOWING) AS VIGENCIA_PROXIMA
		  FROM BETHADBA.EFACUMULADOR_VIGENCIA V
		  WHERE V.CODI_EMP IN ({EMPRESAS})) A
	JOIN BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS I
	  ON I.CODI_EMP = A.CODI_EMP AND I.CODI_ACU = A.CODI_ACU AND I.VIGENCIA_ACU = A.VIGENCIA_INI
	 AND I.CODI_IMP IN (183, 184)
	GROUP BY A.CODI_EMP, A.CODI_ACU, A.VIGENCIA_INI, A.VIGENCIA_PROXIMA
),
AP AS (
	SELECT G.CODI_EMP,
		   MAX(CASE WHEN G.CODI_IMP = 183 THEN G.ALIQ_IMP END) AS PADRAO_IBS,
		   MAX(CASE WHEN G.CODI_IMP = 184 THEN G.ALIQ_IMP END) AS PADRAO_CBS
	FROM BETHADBA.GEIMPOSTO_VIGENCIA G, P
	WHERE G.CODI_EMP IN ({EMPRESAS})
	  AND G.CODI_IMP IN (183, 184)
	  AND G.VIGENCIA_IMP = DSDBA.D_BUSCA_VIGENCIA_IMPOSTO(G.CODI_EMP, G.CODI_IMP, P.DATA_REF)
	GROUP BY G.CODI_EMP
),
CL AS (
	SELECT C.VIGENCIA, C.CCLASSTRIB,
		   MIN(C.PERCENTUAL_REDUCAO_IBS) AS RED_IBS, MIN(C.PERCENTUAL_REDUCAO_CBS) AS RED_CBS
	FROM BETHADBA.EFTABELA_CLASSIFICACAO_TRIBUTARIA_IBS_CBS C, P
	WHERE C.VIGENCIA = DSDBA.D_BUSCA_VIGENCIA_TABELA_CCLASSTRIB(P.DATA_REF)
	GROUP BY C.VIGENCIA, C.CCLASSTRIB
),
VN AS (
	SELECT DISTINCT V.TIPO_VINCULO, TRIM(V.CODIGO_NCM_NBS) AS CODIGO, V.CCLASSTRIB
	FROM BETHADBA.EFTABELA_VINCULO_NCM_NBS_CCLASSTRIB V
	JOIN CL ON CL.VIGENCIA = V.VIGENCIA AND CL.CCLASSTRIB = V.CCLASSTRIB
),
VC AS (
	SELECT VN.TIPO_VINCULO, VN.CODIGO, COUNT(*) AS QTDE_VINCULOS
	FROM VN
	GROUP BY VN.TIPO_VINCULO, VN.CODIGO
),
L AS (
	SELECT 'E' AS MOV, 'Entradas' AS MOVIMENTACAO, H.codi_emp AS CODI_EMP, H.codi_ent AS CODIGO_INTERNO,
		   H.dent_ent AS DATA_DOCUMENTO, H.nume_ent AS NUMERO_DOCUMENTO, ES.codigo_modelo AS CODIGO_MODELO,
		   AV.TEM_IBS, AV.TEM_CBS,
		   COALESCE(M.nume_mep, 0) AS ID_ITEM, M.codi_pdi AS CODI_PDI,
		   CASE WHEN ES.codigo_modelo IN ('57', '63', '67') THEN NULL WHEN TRIM(PR.cncm_pdi) <> '' THEN 1 WHEN TRIM(PR.CODIGO_NBS) <> '' THEN 2 END AS TIPO_VINCULO,
		   CASE WHEN ES.codigo_modelo IN ('57', '63', '67') THEN NULL WHEN TRIM(PR.cncm_pdi) <> '' THEN TRIM(PR.cncm_pdi) WHEN TRIM(PR.CODIGO_NBS) <> '' THEN TRIM(PR.CODIGO_NBS) END AS CODIGO_NCM_NBS,
		   TRIM(COALESCE(CASE WHEN AV.TEM_CBS = 1 THEN COALESCE(CB.I_CCLASSTRIB, GCB.I_CCLASSTRIB) END,
						 CASE WHEN AV.TEM_IBS = 1 THEN COALESCE(IB.I_CCLASSTRIB, GIB.I_CCLASSTRIB) END, '')) AS CCLASSTRIB,
		   COALESCE(IB.ALIQUOTA, GIB.ALIQUOTA) AS ALIQUOTA_IBS, COALESCE(CB.ALIQUOTA, GCB.ALIQUOTA) AS ALIQUOTA_CBS,
		   COALESCE(IB.BASE_CALCULO, GIB.BASE_CALCULO) AS BASE_IBS, COALESCE(CB.BASE_CALCULO, GCB.BASE_CALCULO) AS BASE_CBS,
		   COALESCE(IB.VALOR, GIB.VALOR) AS VALOR_IBS, COALESCE(CB.VALOR, GCB.VALOR) AS VALOR_CBS
	FROM P
	JOIN BETHADBA.EFENTRADAS H
	  ON H.codi_emp IN ({EMPRESAS})
	 AND H.dent_ent BETWEEN P.DATA_INI AND P.DATA_FIM
	 AND H.codi_ent BETWEEN P.CHAVE_INI AND P.CHAVE_FIM
	JOIN AV ON AV.CODI_EMP = H.codi_emp AND AV.CODI_ACU = H.codi_acu
		   AND H.dent_ent >= AV.VIGENCIA_INI AND H.dent_ent < AV.VIGENCIA_FIM
	JOIN BETHADBA.EFESPECIES ES ON ES.codi_esp = H.codi_esp
	LEFT JOIN BETHADBA.EFMVEPRO M ON M.codi_emp = H.codi_emp AND M.codi_ent = H.codi_ent
	LEFT JOIN BETHADBA.EFPRODUTOS PR ON PR.codi_emp = M.codi_emp AND PR.codi_pdi = M.codi_pdi
	LEFT JOIN BETHADBA.EFMVEPRO_IBS_IVA IB ON IB.CODI_EMP = M.codi_emp AND IB.CODI_ENT = M.codi_ent AND IB.NUME_MEP = M.nume_mep
	LEFT JOIN BETHADBA.EFMVEPRO_CBS_IVA CB ON CB.CODI_EMP = M.codi_emp AND CB.CODI_ENT = M.codi_ent AND CB.NUME_MEP = M.nume_mep
	LEFT JOIN BETHADBA.EFENTRADAS_IVA_IBS GIB ON M.nume_mep IS NULL AND GIB.CODI_EMP = H.codi_emp AND GIB.CODI_ENT = H.codi_ent
	LEFT JOIN BETHADBA.EFENTRADAS_IVA_CBS GCB ON M.nume_mep IS NULL AND GCB.CODI_EMP = H.codi_emp AND GCB.CODI_ENT = H.codi_ent
	WHERE P.MOVIMENTACAO IN ('', 'Entradas') AND P.CHAVE_MOV IN ('', 'E')
	  AND (P.MODELO = '' OR ES.codigo_modelo = P.MODELO)
	  AND (P.DOCUMENTO = '' OR CAST(H.nume_ent AS VARCHAR(20)) = P.DOCUMENTO)
	  AND (M.nume_mep IS NOT NULL OR GIB.CODI_ENT IS NOT NULL OR GCB.CODI_ENT IS NOT NULL)

	UNION ALL

	SELECT 'S', 'Saidas', H.codi_emp, H.codi_sai,
		   H.dsai_sai, H.nume_sai, ES.codigo_modelo,
		   AV.TEM_IBS, AV.TEM_CBS,
		   COALESCE(M.nume_msp, 0), M.codi_pdi,
		   CASE WHEN ES.codigo_modelo IN ('57', '63', '67') THEN NULL WHEN TRIM(PR.cncm_pdi) <> '' THEN 1 WHEN TRIM(PR.CODIGO_NBS) <> '' THEN 2 END,
		   CASE WHEN ES.codigo_modelo IN ('57', '63', '67') THEN NULL WHEN TRIM(PR.cncm_pdi) <> '' THEN TRIM(PR.cncm_pdi) WHEN TRIM(PR.CODIGO_NBS) <> '' THEN TRIM(PR.CODIGO_NBS) END,
		   TRIM(COALESCE(CASE WHEN AV.TEM_CBS = 1 THEN COALESCE(CB.I_CCLASSTRIB, GCB.I_CCLASSTRIB) END,
						 CASE WHEN AV.TEM_IBS = 1 THEN COALESCE(IB.I_CCLASSTRIB, GIB.I_CCLASSTRIB) END, '')),
		   COALESCE(IB.ALIQUOTA, GIB.ALIQUOTA), COALESCE(CB.ALIQUOTA, GCB.ALIQUOTA),
		   COALESCE(IB.BASE_CALCULO, GIB.BASE_CALCULO), COALESCE(CB.BASE_CALCULO, GCB.BASE_CALCULO),
		   COALESCE(IB.VALOR, GIB.VALOR), COALESCE(CB.VALOR, GCB.VALOR)
	FROM P
	JOIN BETHADBA.EFSAIDAS H
	  ON H.codi_emp IN ({EMPRESAS})
	 AND H.dsai_sai BETWEEN P.DATA_INI AND P.DATA_FIM
	 AND H.codi_sai BETWEEN P.CHAVE_INI AND P.CHAVE_FIM
	JOIN AV ON AV.CODI_EMP = H.codi_emp AND AV.CODI_ACU = H.codi_acu
		   AND H.dsai_sai >= AV.VIGENCIA_INI AND H.dsai_sai < AV.VIGENCIA_FIM
	JOIN BETHADBA.EFESPECIES ES ON ES.codi_esp = H.codi_esp
	LEFT JOIN BETHADBA.EFMVSPRO M ON M.codi_emp = H.codi_emp AND M.codi_sai = H.codi_sai
	LEFT JOIN BETHADBA.EFPRODUTOS PR ON PR.codi_emp = M.codi_emp AND PR.codi_pdi = M.codi_pdi
	LEFT JOIN BETHADBA.EFMVSPRO_IBS_IVA IB ON IB.CODI_EMP = M.codi_emp AND IB.CODI_SAI = M.codi_sai AND IB.NUME_MSP = M.nume_msp
	LEFT JOIN BETHADBA.EFMVSPRO_CBS_IVA CB ON CB.CODI_EMP = M.codi_emp AND CB.CODI_SAI = M.codi_sai AND CB.NUME_MSP = M.nume_msp
	LEFT JOIN BETHADBA.EFSAIDAS_IVA_IBS GIB ON M.nume_msp IS NULL AND GIB.CODI_EMP = H.codi_emp AND GIB.CODI_SAI = H.codi_sai
	LEFT JOIN BETHADBA.EFSAIDAS_IVA_CBS GCB ON M.nume_msp IS NULL AND GCB.CODI_EMP = H.codi_emp AND GCB.CODI_SAI = H.codi_sai
	WHERE P.MOVIMENTACAO IN ('', 'Saidas') AND P.CHAVE_MOV IN ('', 'S')
	  AND H.cancelada_sai = 'N'
	  AND (P.MODELO = '' OR ES.codigo_modelo = P.MODELO)
	  AND (P.DOCUMENTO = '' OR CAST(H.nume_sai AS VARCHAR(20)) = P.DOCUMENTO)
	  AND (M.nume_msp IS NOT NULL OR GIB.CODI_SAI IS NOT NULL OR GCB.CODI_SAI IS NOT NULL)

	UNION ALL

	SELECT 'V', 'Servicos', H.codi_emp, H.codi_ser,
		   H.dser_ser, H.nume_ser, ES.codigo_modelo,
		   AV.TEM_IBS, AV.TEM_CBS,
		   COALESCE(M.NUME_MVP, 0), M.CODI_PDI,
		   CASE WHEN ES.codigo_modelo IN ('57', '63', '67') THEN NULL WHEN TRIM(PR.CODIGO_NBS) <> '' THEN 2 END,
		   CASE WHEN ES.codigo_modelo IN ('57', '63', '67') THEN NULL WHEN TRIM(PR.CODIGO_NBS) <> '' THEN TRIM(PR.CODIGO_NBS) END,
		   TRIM(COALESCE(CASE WHEN AV.TEM_CBS = 1 THEN COALESCE(CB.I_CCLASSTRIB, GCB.I_CCLASSTRIB) END,
						 CASE WHEN AV.TEM_IBS = 1 THEN COALESCE(IB.I_CCLASSTRIB, GIB.I_CCLASSTRIB) END, '')),
		   COALESCE(IB.ALIQUOTA, GIB.ALIQUOTA), COALESCE(CB.ALIQUOTA, GCB.ALIQUOTA),
		   COALESCE(IB.BASE_CALCULO, GIB.BASE_CALCULO), COALESCE(CB.BASE_CALCULO, GCB.BASE_CALCULO),
		   COALESCE(IB.VALOR, GIB.VALOR), COALESCE(CB.VALOR, GCB.VALOR)
	FROM P
	JOIN BETHADBA.EFSERVICOS H
	  ON H.codi_emp IN ({EMPRESAS})
	 AND H.dser_ser BETWEEN P.DATA_INI AND P.DATA_FIM
	 AND H.codi_ser BETWEEN P.CHAVE_INI AND P.CHAVE_FIM
	JOIN AV ON AV.CODI_EMP = H.codi_emp AND AV.CODI_ACU = H.codi_acu
		   AND H.dser_ser >= AV.VIGENCIA_INI AND H.dser_ser < AV.VIGENCIA_FIM
	JOIN BETHADBA.EFESPECIES ES ON ES.codi_esp = H.codi_esp
	LEFT JOIN BETHADBA.EFMVVPRO M ON M.CODI_EMP = H.codi_emp AND M.CODI_SER = H.codi_ser
	LEFT JOIN BETHADBA.EFPRODUTOS PR ON PR.codi_emp = M.CODI_EMP AND PR.codi_pdi = M.CODI_PDI
	LEFT JOIN BETHADBA.EFMVVPRO_IBS_IVA IB ON IB.CODI_EMP = M.CODI_EMP AND IB.CODI_SER = M.CODI_SER AND IB.NUME_MVP = M.NUME_MVP
	LEFT JOIN BETHADBA.EFMVVPRO_CBS_IVA CB ON CB.CODI_EMP = M.CODI_EMP AND CB.CODI_SER = M.CODI_SER AND CB.NUME_MVP = M.NUME_MVP
	LEFT JOIN BETHADBA.EFSERVICOS_IVA_IBS GIB ON M.NUME_MVP IS NULL AND GIB.CODI_EMP = H.codi_emp AND GIB.CODI_SER = H.codi_ser
	LEFT JOIN BETHADBA.EFSERVICOS_IVA_CBS GCB ON M.NUME_MVP IS NULL AND GCB.CODI_EMP = H.codi_emp AND GCB.CODI_SER = H.codi_ser
	WHERE P.MOVIMENTACAO IN ('', 'Servicos') AND P.CHAVE_MOV IN ('', 'V')
	  AND H.cancelada_ser = 'N'
	  AND (P.MODELO = '' OR ES.codigo_modelo = P.MODELO)
	  AND (P.DOCUMENTO = '' OR CAST(H.nume_ser AS VARCHAR(20)) = P.DOCUMENTO)
	  AND (M.NUME_MVP IS NOT NULL OR GIB.CODI_SER IS NOT NULL OR GCB.CODI_SER IS NOT NULL)

	UNION ALL

	SELECT 'B', 'Saidas', H.CODI_EMP, H.I_BILHETE,
		   H.DATA_EMISSAO, H.DOCUMENTO_FINAL, ES.codigo_modelo,
		   AV.TEM_IBS, AV.TEM_CBS,
		   0, CAST(NULL AS CHAR(14)),
		   CAST(NULL AS INTEGER),
		   CAST(NULL AS VARCHAR(9)),
		   TRIM(COALESCE(CASE WHEN AV.TEM_CBS = 1 THEN CB.I_CCLASSTRIB END,
						 CASE WHEN AV.TEM_IBS = 1 THEN IB.I_CCLASSTRIB END, '')),
		   IB.ALIQUOTA, CB.ALIQUOTA,
		   IB.BASE_CALCULO, CB.BASE_CALCULO,
		   IB.VALOR, CB.VALOR
	FROM P
	JOIN BETHADBA.EFBILHETE_PASSAGEM H
	  ON H.CODI_EMP IN ({EMPRESAS})
	 AND H.DATA_EMISSAO <= P.DATA_FIM
	 AND CASE WHEN (SELECT PV.FATO_GERADOR_OPERACOES_BILHETE_PASSAGEM_ELETRONICO FROM BETHADBA.EFPARAMETRO_VIGENCIA PV
					WHERE PV.CODI_EMP = H.CODI_EMP
					  AND PV.VIGENCIA_PAR = DSDBA.D_BUSCA_VIGENCIA_PARAMETRO(H.CODI_EMP, H.DATA_EMISSAO)) = 'M'
			  THEN COALESCE(H.DATA_EMBARQUE, H.DATA_EMISSAO) ELSE H.DATA_EMISSAO END BETWEEN P.DATA_INI AND P.DATA_FIM
	 AND H.I_BILHETE BETWEEN P.CHAVE_INI AND P.CHAVE_FIM
	JOIN AV ON AV.CODI_EMP = H.CODI_EMP AND AV.CODI_ACU = H.CODI_ACU
		   AND H.DATA_EMISSAO >= AV.VIGENCIA_INI AND H.DATA_EMISSAO < AV.VIGENCIA_FIM
	JOIN BETHADBA.EFESPECIES ES ON ES.codi_esp = H.CODI_ESP
	LEFT JOIN BETHADBA.EFBILHETE_PASSAGEM_IBS IB ON IB.CODI_EMP = H.CODI_EMP AND IB.I_BILHETE = H.I_BILHETE
	LEFT JOIN BETHADBA.EFBILHETE_PASSAGEM_CBS CB ON CB.CODI_EMP = H.CODI_EMP AND CB.I_BILHETE = H.I_BILHETE
	WHERE P.MOVIMENTACAO IN ('', 'Saidas') AND P.CHAVE_MOV IN ('', 'B')
	  AND (P.MODELO = '' OR ES.codigo_modelo = P.MODELO)
	  AND (P.DOCUMENTO = '' OR CAST(H.DOCUMENTO_FINAL AS VARCHAR(20)) = P.DOCUMENTO)
),
U AS (
	SELECT X.*,
		   CASE WHEN (P.SITUACAO = '' OR (P.SITUACAO = 'Divergente' AND X.SIT_ITEM = 1)
									  OR (P.SITUACAO = 'Conferido' AND X.SIT_ITEM = 0))
				 AND (P.NCM_NBS = '' OR X.CODIGO_NCM_NBS LIKE '%' || P.NCM_NBS || '%')
				THEN 1 ELSE 0 END AS ATENDE_FILTRO_ITEM
	FROM P,
		 (SELECT L.*,
				 L.MOV || '|' || CAST(L.CODI_EMP AS VARCHAR(10)) || '|' || CAST(L.CODIGO_INTERNO AS VARCHAR(10)) AS CHAVE_DOCUMENTO,
				 CASE WHEN
					  (L.TIPO_VINCULO IS NOT NULL AND VC.QTDE_VINCULOS IS NULL)
				   OR (L.TIPO_VINCULO IS NOT NULL AND VC.QTDE_VINCULOS IS NOT NULL
					   AND L.CCLASSTRIB <> '' AND VN.CCLASSTRIB IS NULL)
				   OR (L.TEM_IBS = 1 AND L.CCLASSTRIB <> '' AND AP.PADRAO_IBS IS NOT NULL
					   AND ((CL.CCLASSTRIB IS NOT NULL
							 AND (CASE WHEN L.ALIQUOTA_IBS > 0 THEN L.ALIQUOTA_IBS ELSE 0 END)
								 <> ROUND(AP.PADRAO_IBS * (100 - LESSER(CL.RED_IBS, 100)) / 100, 2))
						 OR (CL.CCLASSTRIB IS NULL
							 AND (CASE WHEN L.ALIQUOTA_IBS > 0 THEN L.ALIQUOTA_IBS ELSE 0 END) = 0
							 AND ROUND(AP.PADRAO_IBS * 100 / 100, 2) <> 0)))
				   OR (L.TEM_CBS = 1 AND L.CCLASSTRIB <> '' AND AP.PADRAO_CBS IS NOT NULL
					   AND ((CL.CCLASSTRIB IS NOT NULL
							 AND (CASE WHEN L.ALIQUOTA_CBS > 0 THEN L.ALIQUOTA_CBS ELSE 0 END)
								 <> ROUND(AP.PADRAO_CBS * (100 - LESSER(CL.RED_CBS, 100)) / 100, 2))
						 OR (CL.CCLASSTRIB IS NULL
							 AND (CASE WHEN L.ALIQUOTA_CBS > 0 THEN L.ALIQUOTA_CBS ELSE 0 END) = 0
							 AND ROUND(AP.PADRAO_CBS * 100 / 100, 2) <> 0)))
				 THEN 1 ELSE 0 END AS SIT_ITEM
		  FROM L
		  LEFT JOIN AP ON AP.CODI_EMP = L.CODI_EMP
		  LEFT JOIN CL ON CL.CCLASSTRIB = L.CCLASSTRIB
		  LEFT JOIN VC ON VC.TIPO_VINCULO = L.TIPO_VINCULO AND VC.CODIGO = L.CODIGO_NCM_NBS
		  LEFT JOIN VN ON VN.TIPO_VINCULO = L.TIPO_VINCULO AND VN.CODIGO = L.CODIGO_NCM_NBS
					  AND VN.CCLASSTRIB = L.CCLASSTRIB) X
),
F AS (
	SELECT D.*
	FROM (SELECT U.*, MAX(U.SIT_ITEM) OVER (PARTITION BY U.CHAVE_DOCUMENTO) AS SIT_DOC FROM U) D
	WHERE D.ATENDE_FILTRO_ITEM = 1
),
R AS (
	SELECT F.*,
		   DENSE_RANK() OVER (ORDER BY F.CODI_EMP, F.DATA_DOCUMENTO, F.CODIGO_MODELO, F.NUMERO_DOCUMENTO,
									   F.MOV, F.CODIGO_INTERNO) AS ORDEM_DOC,
		   ROW_NUMBER() OVER (PARTITION BY F.CHAVE_DOCUMENTO ORDER BY F.SIT_ITEM DESC, F.ID_ITEM) AS ORDEM_ITEM,
		   COUNT(*) OVER (PARTITION BY F.CHAVE_DOCUMENTO) AS TOTAL_ITENS_FILTRADOS
	FROM F
)";
        /// <summary>
        /// ORDEM_DOC is a dense rank, so documents are numbered 1, 2, 3 without gaps, and the two
        /// trailing ? markers select a contiguous slice of them. Within each document at most five
        /// items come back, divergent ones first, because ORDEM_ITEM orders by SIT_ITEM descending
        /// and then ID_ITEM. TOTAL_ITENS_FILTRADOS still counts every filtered item of the
        /// document, so it can exceed the rows returned.
        /// </summary>
        private const string CaudaPagina = @"
SELECT R.CHAVE_DOCUMENTO, R.ID_ITEM, R.CODI_EMP, TRIM(GE.razao_emp) AS EMPRESA_RAZAO,
	   R.DATA_DOCUMENTO, R.MOVIMENTACAO, R.CODIGO_MODELO, R.NUMERO_DOCUMENTO, R.TOTAL_ITENS_FILTRADOS,
	   R.CODI_PDI, TRIM(PR.desc_pdi) AS DESC_PDI,
	   CASE R.TIPO_VINCULO WHEN 1 THEN 'NCM' WHEN 2 THEN 'NBS' END AS TIPO_FISCAL, R.CODIGO_NCM_NBS,
	   R.TEM_IBS, R.TEM_CBS, R.CCLASSTRIB, R.ALIQUOTA_IBS, R.ALIQUOTA_CBS, R.BASE_IBS, R.BASE_CBS,
	   R.VALOR_IBS, R.VALOR_CBS,
	   CASE R.SIT_ITEM WHEN 1 THEN 'Divergente' ELSE 'Conferido' END AS SITUACAO_SQL,
	   CASE R.SIT_DOC WHEN 1 THEN 'Divergente' ELSE 'Conferido' END AS SITUACAO_DOCUMENTO_SQL,
	   R.ORDEM_DOC, R.ORDEM_ITEM
FROM R
JOIN BETHADBA.GEEMPRE GE ON GE.codi_emp = R.CODI_EMP
LEFT JOIN BETHADBA.EFPRODUTOS PR ON PR.codi_emp = R.CODI_EMP AND PR.codi_pdi = R.CODI_PDI
WHERE R.ORDEM_DOC BETWEEN CAST(? AS INTEGER) AND CAST(? AS INTEGER)
	AND R.ORDEM_ITEM <= 5
ORDER BY R.ORDEM_DOC, R.ORDEM_ITEM";
        /// <summary>
        /// Reads U, not F. Each document's SIT_DOC therefore reflects all of its items, while
        /// QTDE_ITENS counts only the items that pass the filters. A document with no passing item
        /// is dropped by QTDE_ITENS &gt; 0. COALESCE turns the SUMs over zero documents into 0
        /// instead of NULL.
        /// </summary>
        private const string CaudaTotais = @"
SELECT COUNT(*) AS TOTAL_DOCUMENTOS,
	   COALESCE(SUM(CASE WHEN DOC.SIT_DOC = 0 THEN 1 ELSE 0 END), 0) AS CONFERIDOS,
	   COALESCE(SUM(CASE WHEN DOC.SIT_DOC = 1 THEN 1 ELSE 0 END), 0) AS DIVERGENTES,
	   COALESCE(SUM(DOC.QTDE_ITENS), 0) AS TOTAL_ITENS
FROM (SELECT U.CHAVE_DOCUMENTO, MAX(U.SIT_ITEM) AS SIT_DOC, SUM(U.ATENDE_FILTRO_ITEM) AS QTDE_ITENS
	  FROM U
	  GROUP BY U.CHAVE_DOCUMENTO) DOC
WHERE DOC.QTDE_ITENS > 0";
        /// <summary>
        /// Standalone query without the CTE block, listing company names for the codes spliced into
        /// {EMPRESAS}.
        /// </summary>
        private const string CaudaEmpresas = @"
SELECT GE.codi_emp AS CODI_EMP, TRIM(GE.razao_emp) AS RAZAO_EMP
FROM BETHADBA.GEEMPRE GE
WHERE GE.codi_emp IN ({EMPRESAS})
ORDER BY GE.codi_emp";
        /// <summary>
        /// Reads L directly. The models listed therefore depend on P's date, company and other
        /// filters, but not on the divergence status or the NCM/NBS filter applied later in U.
        /// </summary>
        private const string CaudaModelos = @"
SELECT DISTINCT L.CODIGO_MODELO
FROM L
WHERE L.CODIGO_MODELO IS NOT NULL AND L.CODIGO_MODELO <> ''
ORDER BY L.CODIGO_MODELO";
        /// <summary>
        /// Batch tail for one document: the key arguments bound in BindBloco restrict R to that
        /// document, and the trailing two ? markers pick an ORDEM_ITEM range in the same
        /// divergent-first order used by the page.
        /// </summary>
        private const string CaudaLote = @"
SELECT R.CHAVE_DOCUMENTO, R.ID_ITEM, R.CODI_EMP, TRIM(GE.razao_emp) AS EMPRESA_RAZAO,
	   R.DATA_DOCUMENTO, R.MOVIMENTACAO, R.CODIGO_MODELO, R.NUMERO_DOCUMENTO, R.TOTAL_ITENS_FILTRADOS,
	   R.CODI_PDI, TRIM(PR.desc_pdi) AS DESC_PDI,
	   CASE R.TIPO_VINCULO WHEN 1 THEN 'NCM' WHEN 2 THEN 'NBS' END AS TIPO_FISCAL, R.CODIGO_NCM_NBS,
	   R.TEM_IBS, R.TEM_CBS, R.CCLASSTRIB, R.ALIQUOTA_IBS, R.ALIQUOTA_CBS, R.BASE_IBS, R.BASE_CBS,
	   R.VALOR_IBS, R.VALOR_CBS,
	   CASE R.SIT_ITEM WHEN 1 THEN 'Divergente' ELSE 'Conferido' END AS SITUACAO_SQL,
	   CASE R.SIT_DOC WHEN 1 THEN 'Divergente' ELSE 'Conferido' END AS SITUACAO_DOCUMENTO_SQL,
	   R.ORDEM_DOC, R.ORDEM_ITEM
FROM R
JOIN BETHADBA.GEEMPRE GE ON GE.codi_emp = R.CODI_EMP
LEFT JOIN BETHADBA.EFPRODUTOS PR ON PR.codi_emp = R.CODI_EMP AND PR.codi_pdi = R.CODI_PDI
WHERE R.ORDEM_ITEM BETWEEN CAST(? AS INTEGER) AND CAST(? AS INTEGER)
ORDER BY R.ORDEM_ITEM";
        /// <summary>
        /// Link lookup independent of the CTE block. Its first ? is the reference date, followed by
        /// one ? per NCM code and then one per NBS code, which is the order in which MontarVinculos
        /// adds arguments. TIPO_VINCULO 1 pairs with {NCMS} and 2 with {NBSS}, matching the NCM and
        /// NBS labels used in the tails.
        /// </summary>
        private const string ConsultaVinculos = @"
SELECT V.TIPO_VINCULO, TRIM(V.CODIGO_NCM_NBS) AS CODIGO_NCM_NBS, V.CCLASSTRIB,
	   MIN(C.PERCENTUAL_REDUCAO_IBS) AS PERCENTUAL_REDUCAO_IBS, MIN(C.PERCENTUAL_REDUCAO_CBS) AS PERCENTUAL_REDUCAO_CBS
FROM BETHADBA.EFTABELA_VINCULO_NCM_NBS_CCLASSTRIB V
JOIN BETHADBA.EFTABELA_CLASSIFICACAO_TRIBUTARIA_IBS_CBS C
	ON C.VIGENCIA = V.VIGENCIA AND C.CCLASSTRIB = V.CCLASSTRIB
WHERE C.VIGENCIA = DSDBA.D_BUSCA_VIGENCIA_TABELA_CCLASSTRIB(CAST(? AS DATE))
	AND ((V.TIPO_VINCULO = 1 AND TRIM(V.CODIGO_NCM_NBS) IN ({NCMS}))
	OR (V.TIPO_VINCULO = 2 AND TRIM(V.CODIGO_NCM_NBS) IN ({NBSS})))
GROUP BY V.TIPO_VINCULO, TRIM(V.CODIGO_NCM_NBS), V.CCLASSTRIB
ORDER BY V.TIPO_VINCULO, CODIGO_NCM_NBS, V.CCLASSTRIB";
        /// <summary>
        /// Reduction percentages per cClassTrib in the table validity found for the date. MIN
        /// collapses several rows of one code into a single row, as CL does inside the block.
        /// </summary>
        private const string ConsultaClassificacao = @"
SELECT C.CCLASSTRIB, MIN(C.PERCENTUAL_REDUCAO_IBS) AS PERCENTUAL_REDUCAO_IBS, MIN(C.PERCENTUAL_REDUCAO_CBS) AS PERCENTUAL_REDUCAO_CBS
FROM BETHADBA.EFTABELA_CLASSIFICACAO_TRIBUTARIA_IBS_CBS C
WHERE C.VIGENCIA = DSDBA.D_BUSCA_VIGENCIA_TABELA_CCLASSTRIB(CAST(? AS DATE))
	AND C.CCLASSTRIB IN ({CCLASSTRIBS})
GROUP BY C.CCLASSTRIB
ORDER BY C.CCLASSTRIB";
        /// <summary>
        /// Default rates for taxes 183 and 184 of each company at the validity found for the date.
        /// It returns one row per company and tax, whereas AP pivots the same data into two
        /// columns.
        /// </summary>
        private const string ConsultaAliquotasPadrao = @"
SELECT G.CODI_EMP, G.CODI_IMP, G.ALIQ_IMP
FROM BETHADBA.GEIMPOSTO_VIGENCIA G
WHERE G.CODI_EMP IN ({EMPRESAS})
	AND G.CODI_IMP IN (183, 184)
	AND G.VIGENCIA_IMP = DSDBA.D_BUSCA_VIGENCIA_IMPOSTO(G.CODI_EMP, G.CODI_IMP, CAST(? AS DATE))
ORDER BY G.CODI_EMP, G.CODI_IMP";
        /// <summary>
        /// Detail tail: selects the items of the one document bound by key whose ID_ITEM equals the
        /// argument. Header-level rows and tickets carry ID_ITEM 0, so 0 addresses them.
        /// </summary>
        private const string CaudaDetalhe = @"
SELECT R.CHAVE_DOCUMENTO, R.ID_ITEM, R.CODI_EMP, TRIM(GE.razao_emp) AS EMPRESA_RAZAO,
	   R.DATA_DOCUMENTO, R.MOVIMENTACAO, R.CODIGO_MODELO, R.NUMERO_DOCUMENTO, R.TOTAL_ITENS_FILTRADOS,
	   R.CODI_PDI, TRIM(PR.desc_pdi) AS DESC_PDI,
	   CASE R.TIPO_VINCULO WHEN 1 THEN 'NCM' WHEN 2 THEN 'NBS' END AS TIPO_FISCAL, R.CODIGO_NCM_NBS,
	   R.TEM_IBS, R.TEM_CBS, R.CCLASSTRIB, R.ALIQUOTA_IBS, R.ALIQUOTA_CBS, R.BASE_IBS, R.BASE_CBS,
	   R.VALOR_IBS, R.VALOR_CBS,
	   CASE R.SIT_ITEM WHEN 1 THEN 'Divergente' ELSE 'Conferido' END AS SITUACAO_SQL,
	   CASE R.SIT_DOC WHEN 1 THEN 'Divergente' ELSE 'Conferido' END AS SITUACAO_DOCUMENTO_SQL,
	   R.ORDEM_DOC, R.ORDEM_ITEM
FROM R
JOIN BETHADBA.GEEMPRE GE ON GE.codi_emp = R.CODI_EMP
LEFT JOIN BETHADBA.EFPRODUTOS PR ON PR.codi_emp = R.CODI_EMP AND PR.codi_pdi = R.CODI_PDI
WHERE R.ID_ITEM = CAST(? AS INTEGER)";

        /// <summary>
        /// Counts every document within the filters: an empty chaveMovimento with codes 0 to
        /// int.MaxValue leaves all four branches and all codes open.
        /// </summary>
        public static NativeSqlCommand MontarTotais(FiltrosDocumentosFiscais filtros)
        {
            var comando = NovoComando("TOTAIS", MontarComBloco(filtros.Empresas, CaudaTotais));
            BindBloco(comando, filtros, string.Empty, 0, ChaveSemLimiteFinal);
            return comando;
        }

        /// <summary>
        /// pagina is 1-based: pagina 3 with tamanhoPagina 20 binds ORDEM_DOC 41 to 60. pagina 0
        /// gives a range ending at 0, which returns no rows because DENSE_RANK starts at 1. The two
        /// page arguments follow the eleven block arguments, matching the order of the ? markers.
        /// </summary>
        public static NativeSqlCommand MontarPagina(FiltrosDocumentosFiscais filtros, int pagina, int tamanhoPagina)
        {
            var comando = NovoComando("DOCUMENTOS_FISCAIS", MontarComBloco(filtros.Empresas, CaudaPagina));
            BindBloco(comando, filtros, string.Empty, 0, ChaveSemLimiteFinal);
            comando.AddArgumentsValue("ordemDocInicial", Texto((pagina - 1) * tamanhoPagina + 1));
            comando.AddArgumentsValue("ordemDocFinal", Texto(pagina * tamanhoPagina));
            return comando;
        }

        /// <summary>
        /// Parses and checks the key before building any SQL; a malformed key or a company outside
        /// filtros.Empresas throws ArgumentException from ChaveDocumento.Ler. Only the key's
        /// company is placed in {EMPRESAS}, and its code is bound as both key bounds, so R holds
        /// just that document. deslocamento is 0-based: deslocamento 5 with quantidade 10 binds
        /// ORDEM_ITEM 6 to 15.
        /// </summary>
        public static NativeSqlCommand MontarLoteItens(
            FiltrosDocumentosFiscais filtros, string chaveDocumento, int deslocamento, int quantidade)
        {
            var chave = ChaveDocumento.Ler(chaveDocumento, filtros.Empresas);
            var comando = NovoComando("DOCUMENTOS_FISCAIS", MontarComBloco(new[] { chave.Empresa }, CaudaLote));
            BindBloco(comando, filtros, chave.Movimento, chave.Codigo, chave.Codigo);
            comando.AddArgumentsValue("ordemItemInicial", Texto(deslocamento + 1));
            comando.AddArgumentsValue("ordemItemFinal", Texto(deslocamento + quantidade));
            return comando;
        }

        /// <summary>
        /// Same key handling as MontarLoteItens. idItem is bound as invariant text after the block
        /// arguments. Because the key narrows the block to one document, only items of that
        /// document can match idItem.
        /// </summary>
        public static NativeSqlCommand MontarDetalhe(FiltrosDocumentosFiscais filtros, string chaveDocumento, long idItem)
        {
            var chave = ChaveDocumento.Ler(chaveDocumento, filtros.Empresas);
            var comando = NovoComando("DOCUMENTOS_FISCAIS", MontarComBloco(new[] { chave.Empresa }, CaudaDetalhe));
            BindBloco(comando, filtros, chave.Movimento, chave.Codigo, chave.Codigo);
            comando.AddArgumentsValue("idItem", idItem.ToString(CultureInfo.InvariantCulture));
            return comando;
        }

        /// <summary>
        /// Uses CaudaEmpresas alone without the CTE block, so no argument is bound. An empty group
        /// becomes IN (NULL) and returns no rows.
        /// </summary>
        public static NativeSqlCommand MontarEmpresasDoGrupo(int[] grupo)
        {
            return NovoComando("GEEMPRE", CaudaEmpresas.Replace(MarcadorEmpresas, MontarListaEmpresas(grupo)));
        }

        /// <summary>
        /// Lists the models present in a competence for the group, with no key restriction on the
        /// block.
        /// </summary>
        public static NativeSqlCommand MontarModelos(int[] grupo, string competencia)
        {
            // Covers the whole competence from its first to its last day and reuses the last day
            // as the reference date for the rate and validity lookups. Only the dates and
            // companies are set on this filter.
            var filtros = new FiltrosDocumentosFiscais
            {
                Emissao = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia),
                Ate = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia),
                DataReferencia = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia),
                Empresas = grupo
            };
            var comando = NovoComando("MODELOS", MontarComBloco(grupo, CaudaModelos));
            BindBloco(comando, filtros, string.Empty, 0, ChaveSemLimiteFinal);
            return comando;
        }

        /// <summary>
        /// Each list yields one ? per code, or NULL when empty, so the IN clause stays valid and
        /// matches nothing. The date is added first because its marker precedes {NCMS} and {NBSS}.
        /// The NCM codes are added before the NBS codes for the same reason.
        /// </summary>
        public static NativeSqlCommand MontarVinculos(
            IList<string> codigosNcm, IList<string> codigosNbs, DateTime vigencia)
        {
            var sql = ConsultaVinculos
                .Replace("{NCMS}", MontarMarcadores(codigosNcm.Count))
                .Replace("{NBSS}", MontarMarcadores(codigosNbs.Count));
            var comando = NovoComando("VINCULOS", sql);
            comando.AddArgumentsValue("dataReferencia", vigencia.ToString(FormatoData, CultureInfo.InvariantCulture));
            foreach (var ncm in codigosNcm) comando.AddArgumentsValue("ncm", ncm);
            foreach (var nbs in codigosNbs) comando.AddArgumentsValue("nbs", nbs);
            return comando;
        }

        /// <summary>
        /// One ? per classification code, bound after the date in list order. An empty list yields
        /// IN (NULL) and an empty result.
        /// </summary>
        public static NativeSqlCommand MontarClassificacao(IList<string> cClassTribs, DateTime vigencia)
        {
            var comando = NovoComando(
                "CLASSIFICACAO", ConsultaClassificacao.Replace("{CCLASSTRIBS}", MontarMarcadores(cClassTribs.Count)));
            comando.AddArgumentsValue("dataReferencia", vigencia.ToString(FormatoData, CultureInfo.InvariantCulture));
            foreach (var cClassTrib in cClassTribs) comando.AddArgumentsValue("cClassTrib", cClassTrib);
            return comando;
        }

        /// <summary>
        /// Companies go in as spliced integers, and the date is the single bound argument.
        /// </summary>
        public static NativeSqlCommand MontarAliquotasPadrao(int[] empresas, DateTime vigencia)
        {
            var comando = NovoComando(
                "ALIQUOTAS_PADRAO", ConsultaAliquotasPadrao.Replace(MarcadorEmpresas, MontarListaEmpresas(empresas)));
            comando.AddArgumentsValue("dataReferencia", vigencia.ToString(FormatoData, CultureInfo.InvariantCulture));
            return comando;
        }

        /// <summary>
        /// Formats each code with the invariant culture and joins them with commas, so {12, 7}
        /// gives "12, 7". Only ints reach the text here. An empty array returns NULL, because IN ()
        /// is not valid SQL and IN (NULL) selects nothing.
        /// </summary>
        public static string MontarListaEmpresas(int[] empresas)
        {
            var valores = new string[empresas.Length];
            for (int i = 0; i < empresas.Length; i++)
            {
                valores[i] = empresas[i].ToString(CultureInfo.InvariantCulture);
            }

            return valores.Length == 0 ? "NULL" : string.Join(", ", valores);
        }

        /// <summary>
        /// Replaces every {EMPRESAS} marker in the block, which appears in AV, AP and each L
        /// branch, and then appends the tail on a new line. Tails are appended unchanged, so a
        /// marker inside a tail would stay unreplaced.
        /// </summary>
        private static string MontarComBloco(int[] empresas, string cauda)
        {
            return BlocoComum
                .Replace(MarcadorEmpresas, MontarListaEmpresas(empresas)) + Environment.NewLine + cauda;
        }

        /// <summary>
        /// Produces quantidade comma-separated ? markers; 3 gives "?, ?, ?". For 0 it returns NULL,
        /// for the same reason as MontarListaEmpresas.
        /// </summary>
        private static string MontarMarcadores(int quantidade)
        {
            if (quantidade == 0) return "NULL";
            var marcadores = new string[quantidade];
            for (int i = 0; i < quantidade; i++) marcadores[i] = "?";
            return string.Join(", ", marcadores);
        }

        /// <summary>
        /// Adds the eleven arguments for P's markers in P's column order, from DATA_INI to
        /// CHAVE_FIM. The SQL markers are positional, so moving one call would shift every later
        /// value into the wrong column. An empty chaveMovimento with bounds 0 to int.MaxValue means
        /// all documents; a movement letter with equal bounds means exactly one document.
        /// </summary>
        private static void BindBloco(
            NativeSqlCommand comando, FiltrosDocumentosFiscais filtros,
            string chaveMovimento, int chaveInicial, int chaveFinal)
        {
            // filtros.Ate is the inclusive end of the range, since P's dates are compared with
            // BETWEEN.
            comando.AddArgumentsValue("dataInicio", filtros.Emissao.ToString(FormatoData, CultureInfo.InvariantCulture));
            comando.AddArgumentsValue("dataFim", filtros.Ate.ToString(FormatoData, CultureInfo.InvariantCulture));
            comando.AddArgumentsValue("dataReferencia", filtros.DataReferencia.ToString(FormatoData, CultureInfo.InvariantCulture));
            // Text filters are bound as given; in P an empty string disables the matching filter.
            comando.AddArgumentsValue("movimentacao", filtros.Movimentacao);
            comando.AddArgumentsValue("modelo", filtros.Modelo);
            comando.AddArgumentsValue("situacao", filtros.Situacao);
            comando.AddArgumentsValue("ncmNbs", filtros.NcmNbs);
            comando.AddArgumentsValue("documento", filtros.Documento);
            // Empty for every document, or one of E, S, V or B to keep a single L branch.
            comando.AddArgumentsValue("chaveMovimento", chaveMovimento);
            comando.AddArgumentsValue("chaveInicial", Texto(chaveInicial));
            comando.AddArgumentsValue("chaveFinal", Texto(chaveFinal));
        }

        /// <summary>
        /// Wraps the SQL text and a result label in a new command; callers add the arguments
        /// afterwards.
        /// </summary>
        private static NativeSqlCommand NovoComando(string nomeTabela, string sql)
        {
            return new NativeSqlCommand { CommandModel = sql, TableName = nomeTabela };
        }

        /// <summary>
        /// The invariant culture keeps integers free of culture-specific digits or separators.
        /// </summary>
        private static string Texto(int valor)
        {
            return valor.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parsed form of CHAVE_DOCUMENTO as built in U: movement letter, company code and internal
        /// document code joined by '|'.
        /// </summary>
        private struct ChaveDocumento
        {
            /// <summary>
            /// One of E, S, V or B, bound as chaveMovimento so that P.CHAVE_MOV keeps only the
            /// matching L branch.
            /// </summary>
            public string Movimento;
            /// <summary>
            /// Company code, checked against the allowed list; it then becomes the only company
            /// spliced into the SQL.
            /// </summary>
            public int Empresa;
            /// <summary>
            /// Internal document code, bound as both CHAVE_INI and CHAVE_FIM.
            /// </summary>
            public int Codigo;

            /// <summary>A chave crua e o ponto de entrada do lote e do detalhe: uma chave desconhecida, mal formada
            /// ou de uma empresa fora do grupo permitido nao chega a um comando nativo.</summary>
            public static ChaveDocumento Ler(string chave, int[] empresasPermitidas)
            {
                // A null key becomes empty, which splits into one part and fails the length check
                // below.
                var partes = (chave ?? string.Empty).Split('|');
                var lida = new ChaveDocumento();
                // && binds tighter than ||, so the letter test fails only when the part is none of
                // E, S, V and B. NumberStyles.None rejects signs, spaces and separators, so
                // "S|-1|5" and "S|1| 5" fail. "S|12|345" parses to company 12 and code 345, and it
                // passes only if 12 is in empresasPermitidas. TryParse also fails on values beyond
                // the int range.
                if (partes.Length != 3 || partes[0] != "E" && partes[0] != "S" && partes[0] != "V" && partes[0] != "B"
                    || !int.TryParse(partes[1], NumberStyles.None, CultureInfo.InvariantCulture, out lida.Empresa)
                    || !int.TryParse(partes[2], NumberStyles.None, CultureInfo.InvariantCulture, out lida.Codigo)
                    || Array.IndexOf(empresasPermitidas, lida.Empresa) < 0)
                {
                    // The raw key is echoed in the message; no command exists yet when this
                    // throws.
                    throw new ArgumentException("Chave de documento fiscal invalida: '" + chave + "'.");
                }

                // Set only after validation, so the letter is known to be one of the four accepted
                // ones.
                lida.Movimento = partes[0];
                return lida;
            }
        }
    }
}
