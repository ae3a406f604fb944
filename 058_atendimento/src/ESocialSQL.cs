/*
 * Builds SQL statement text for the eSocial sending workflow and executes none of it; each method
 * returns a string that the caller runs on its own connection. The pieces line up as one flow:
 * pick companies with pending lots or manual validations, list their lots, open a new sending
 * attempt and read back its latest row, record replies and occurrences, and mark events, lots and
 * source tables. Values are pasted into the text, with quoted string values escaped by doubling
 * single quotes. Parameters such as keys, table names and some descriptions are pasted as raw SQL,
 * so callers must pass ready-made fragments.
 */
using System;
using System.Text;
using atendimento.Enums;
namespace atendimento
{
    /// <summary>
    /// Has no fields and no shared state, so every method depends only on its arguments and
    /// instances can be reused freely. Some methods write escaped text back into the object passed
    /// in.
    /// </summary>
    class ESocialSQL
    {
        /// <summary>
        /// Queues an action row in GEATENDIMENTOACOES for a table and company. Its STATUS is
        /// Bool.False, the same value that getSQLMaxCodigoAcao and getSQLConcluirAcao filter on, so
        /// the row stays open until the conclude statement runs.
        /// </summary>
        public string getSQLAcaoInserir(TransferTables aiTabela, int aiEmpresaA3)
        {
            // The fourteen values here match the fourteen column names appended below one for one,
            // so adding or moving a column means changing both lists at the same spot.
            // DATA_INSERCAO is filled by the database clock, and every numeric field after it is
            // zero.
            string lsVALUES = " VALUES(" +
                              (int)aiTabela + "," +
                              "'CLAUSULA ESOCIAL'" + "," +
                              "1" + "," +
                              (int)Bool.False + "," +
                              aiEmpresaA3.ToString() + "," +
                              "0" + "," +
                              "0" + "," +
                              " CURRENT TIMESTAMP" + "," +
                              "0" + "," +
                              "0" + "," +
                              "0" + "," +
                              "0" + "," +
                              "0" + "," +
                              "0" + ") ";

            // The column list is built apart from lsVALUES and the VALUES text is appended last,
            // so the statement reads as the column list followed by the values.
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" INSERT BETHADBA.GEATENDIMENTOACOES (");
            lsSql.Append("CODIGO_TABELA, ");
            lsSql.Append("CLAUSULA, ");
            lsSql.Append("ACAO, ");
            lsSql.Append("STATUS, ");
            lsSql.Append("CODI_EMP, ");
            lsSql.Append("ORDEM, ");
            lsSql.Append("ORIGEM_ACAO, ");
            lsSql.Append("DATA_INSERCAO, ");
            lsSql.Append("ORIGEM_REENVIO_ERRO, ");
            lsSql.Append("ORIGEM_REENVIO_ACAO_ERRO, ");
            lsSql.Append("I_FILIAL, ");
            lsSql.Append("NUMERO_TENTATIVAS, ");
            lsSql.Append("EMPRESA_USA_DA, ");
            lsSql.Append("INCLUSAO_EMPRESA");
            lsSql.Append(") ");
            lsSql.Append(lsVALUES);

            return lsSql.ToString();
        }
        /// <summary>
        /// Returns the highest action CODIGO among open rows (STATUS = Bool.False) for the given
        /// table, across all companies, because there is no CODI_EMP filter. MAX over no rows gives
        /// a single NULL row, not an empty result.
        /// </summary>
        public string getSQLMaxCodigoAcao(TransferTables aiTabela)
        {
            string lsSQL = " SELECT MAX(CODIGO) AS CODIGO_MAXIMO " +
                           " FROM BETHADBA.GEATENDIMENTOACOES " +
                           " WHERE CODIGO_TABELA = " + (int)aiTabela +
                           " AND STATUS = " + (int)Bool.False;
            return lsSQL;
        }
        /// <summary>
        /// Closes every open action of one table and company at once by setting STATUS to
        /// Bool.True. Those rows then drop out of getSQLMaxCodigoAcao, which only sees STATUS =
        /// Bool.False.
        /// </summary>
        public string getSQLConcluirAcao(TransferTables aiTabela, int aiEmpresaA3)
        {
            string lsSQL = " UPDATE BETHADBA.GEATENDIMENTOACOES " +
                           " SET STATUS = " + (int)Bool.True +
                           " WHERE CODIGO_TABELA = " + (int)aiTabela +
                           " AND STATUS = " + (int)Bool.False +
                           " AND CODI_EMP = " + aiEmpresaA3.ToString();
            return lsSQL;
        }
        /// <summary>
        /// Lists the companies that have work to send: at least one lot whose status is not 4 or 6,
        /// or at least one manual validation with status 1. The company must also use the given web
        /// service and have a matching certificate. aiEmpresaA3 switches between every company with
        /// TIPO 1 certificates (when zero) and a single company with TIPO 2 certificates.
        /// </summary>
        public string getSQLListaEmpresas(int aiTipoWebService, int aiEmpresaA3)
        {
            StringBuilder lsSql = new StringBuilder();
            
            // DISTINCT applies to the whole selected row, because the parentheses only wrap the
            // first column. A company joined to several certificates still gives one row per
            // distinct combination of the computed columns.
            lsSql.Append(" SELECT DISTINCT( GEEMPRE.CODI_EMP ) AS CODI_EMP,");
            // Inscription types 3 and 6 are reported as 2, and 1 and 2 pass through unchanged.
            // This follows the same grouping as the CASE below, which reads CPF_LEG_EMP for 3 and
            // 6.
            lsSql.Append("       CASE WHEN GEEMPRE.TINS_EMP IN (3,6) THEN 2 ELSE GEEMPRE.TINS_EMP END AS TIPO_INSCRICAO_EMPREGADOR,");
            // For type 1 the number is cut to its first 8 characters unless NJUD_EMP is one of the
            // four listed codes. A NULL NJUD_EMP becomes 2062, which is not in the list, so it is
            // cut. For example, a 14-character CGCE_EMP of 12345678000195 becomes 12345678.
            lsSql.Append("       CASE GEEMPRE.TINS_EMP WHEN 1 THEN CASE WHEN COALESCE( GEEMPRE.NJUD_EMP, 2062) NOT IN (1015, 1040, 1074, 1163) THEN LEFT( GEEMPRE.CGCE_EMP, 8 ) ELSE GEEMPRE.CGCE_EMP END");
            lsSql.Append("                             WHEN 2 THEN GEEMPRE.CGCE_EMP");
            lsSql.Append("                             WHEN 3 THEN GEEMPRE.CPF_LEG_EMP");
            lsSql.Append("                             WHEN 6 THEN GEEMPRE.CPF_LEG_EMP");
            lsSql.Append("                             ELSE ''");
            lsSql.Append("       END AS INSCRICAO_EMPREGADOR,");
            // Centralization type 2 points at the company itself, and type 1 points at the
            // configured centralizer, falling back to the company when that is NULL. Any other
            // type leaves EMPRESA_CENTRALIZADORA NULL, because the CASE has no ELSE.
            lsSql.Append("       CASE FOPARMTO.TIPO_CENTRALIZACAO_ESOCIAL WHEN " + 2 + " THEN FOPARMTO.CODI_EMP");
            lsSql.Append("                                                WHEN " + 1 + " THEN COALESCE(FOPARMTO.EMPRESA_CENTRALIZADORA_ESOCIAL, FOPARMTO.CODI_EMP)");
            lsSql.Append("       END AS EMPRESA_CENTRALIZADORA,");
            // A NULL VALIDADE_FIM is replaced by a far-future date, so a certificate with no end
            // date is never flagged as expired (CERTIFICADO_VENCIDO = 0).
            lsSql.Append("       CASE WHEN CAST(COALESCE(GECERTIFICADOSDIGITAIS.VALIDADE_FIM, DATE('3000-01-01')) AS DATE ) < CAST(CURRENT DATE AS DATE ) THEN 1 ELSE 0 END AS CERTIFICADO_VENCIDO,");
            lsSql.Append("       FOPARMTO.HABILITAR_IMPORTACAO_DADOS_ESOCIAL AS HABILITAR_IMPORTACAO_DADOS_ESOCIAL");
            lsSql.Append("  FROM BETHADBA.FOPARMTO AS FOPARMTO,");
            lsSql.Append("       BETHADBA.GEEMPRE AS GEEMPRE,");
            lsSql.Append("       BETHADBA.GECERTIFICADOSDIGITAIS AS GECERTIFICADOSDIGITAIS,");
            // The two LATERAL subqueries count pending rows per company row of FOPARMTO. The WHERE
            // below keeps a company when either count is above zero, so a company with neither
            // kind of pending work is not listed.
            lsSql.Append("       LATERAL( SELECT COUNT(1) AS QUANTIDADE");
            lsSql.Append("                  FROM BETHADBA.FOESOCIAL_LOTES AS FOESOCIAL_LOTES");
            lsSql.Append("                 WHERE FOESOCIAL_LOTES.CODI_EMP = FOPARMTO.CODI_EMP");
            lsSql.Append("                   AND FOESOCIAL_LOTES.STATUS NOT IN (" + 4 + "," + 6 + ")) AS TLOTES_PENDENTES,");
            lsSql.Append("       LATERAL( SELECT COUNT(1) AS QUANTIDADE");
            lsSql.Append("                  FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE AS FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE");
            lsSql.Append("                 WHERE FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.CODI_EMP = FOPARMTO.CODI_EMP");
            lsSql.Append("                   AND FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.STATUS = " + 1 + ") AS TVALIDAR_MANUALMENTE_PENDENTE");
            lsSql.Append(" WHERE FOPARMTO.WEB_SERVICE_ESOCIAL = " + aiTipoWebService);
            lsSql.Append("   AND GEEMPRE.CODI_EMP = FOPARMTO.CODI_EMP");
            lsSql.Append("   AND ( TLOTES_PENDENTES.QUANTIDADE > 0 OR TVALIDAR_MANUALMENTE_PENDENTE.QUANTIDADE > 0 )");
            // Certificate origin 1 takes the company's own certificate, and origin 2 takes the
            // certificate of the accountant set for transmission. Any other origin matches no
            // certificate, so the company is left out.
            lsSql.Append("   AND ( (GECERTIFICADOSDIGITAIS.CODI_EMP = FOPARMTO.CODI_EMP AND FOPARMTO.ORIGEM_CERTIFICADO_DIGITAL = 1) OR");
            lsSql.Append("         (GECERTIFICADOSDIGITAIS.CODI_CON = FOPARMTO.I_CONTADOR_TRANSMISSAO_ESOCIAL AND FOPARMTO.ORIGEM_CERTIFICADO_DIGITAL = 2) )");
            // With zero, all companies using TIPO 1 certificates come back. Any other value
            // restricts the list to that one company and to TIPO 2 certificates.
            if (aiEmpresaA3 == 0)
            {
                lsSql.Append("   AND GECERTIFICADOSDIGITAIS.TIPO = " + 1);
            }
            else
            {
                lsSql.Append("   AND GECERTIFICADOSDIGITAIS.TIPO = " + 2);
                lsSql.Append("   AND GEEMPRE.CODI_EMP = " + aiEmpresaA3);
            }
            // Sorts by the first selected column, the company code.
            lsSql.Append(" ORDER BY 1");
            return lsSql.ToString();
        }
        /// <summary>
        /// Returns at most 50 pending lots of one company (status not 4 or 6), joined to their
        /// event definition. The ORDER BY decides which 50 are kept and the order in which the
        /// caller processes them.
        /// </summary>
        public string getSQLListaLotes(int aiEmpresa)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" SELECT TOP 50 FOESOCIAL_LOTES.CODI_EMP AS CODI_EMP,");
            lsSql.Append("        FOESOCIAL_LOTES.I_LOTE AS I_LOTE,");
            lsSql.Append("        FOESOCIAL_LOTES.STATUS AS STATUS,");
            lsSql.Append("        FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL AS I_EVENTO_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_EVENTOS.GRUPO AS GRUPO,");
            // Lots of event 3000 are always reported with LOTE_EXCLUSAO = 1, whatever the stored
            // flag holds.
            lsSql.Append("        CASE WHEN FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL = 3000 THEN 1 ELSE FOESOCIAL_LOTES.LOTE_EXCLUSAO END AS LOTE_EXCLUSAO,");
            // The LATERAL below already turns an empty result into 0 with COALESCE(MAX(...),0), so
            // this outer COALESCE only repeats that guarantee.
            lsSql.Append("        COALESCE(TFOESOCIAL_EVENTOS_SIMULACAO_EMPRESA.RETORNO_SIMULACAO, 0) AS RETORNO_SIMULACAO,");
            // Status 2 is mapped to 0 only for sorting, so lots with status 2 come before lots of
            // every other status for the same company.
            lsSql.Append("        CASE WHEN FOESOCIAL_LOTES.STATUS = 2 THEN 0 ELSE FOESOCIAL_LOTES.STATUS END AS ORDEM_LOTE,");
            // An exclusion lot of event 1020 is sorted as if it were event 1004, which places it
            // among lower event numbers within its group.
            lsSql.Append("        CASE WHEN FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL = 1020 AND FOESOCIAL_LOTES.LOTE_EXCLUSAO = 1 THEN 1004 ELSE FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL END AS ORDEM_EVENTO");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_LOTES AS FOESOCIAL_LOTES,");
            lsSql.Append("        BETHADBA.FOESOCIAL_EVENTOS AS FOESOCIAL_EVENTOS,");
            // Takes the highest simulation return recorded for this company and event, or 0 when
            // none exists. The LATERAL always yields exactly one row, so it never removes lots
            // from the join.
            lsSql.Append("        LATERAL( SELECT COALESCE(MAX(SUB.RETORNO_SIMULACAO),0) AS RETORNO_SIMULACAO FROM BETHADBA.FOESOCIAL_EVENTOS_SIMULACAO_EMPRESA SUB WHERE SUB.CODI_EMP = FOESOCIAL_LOTES.CODI_EMP AND SUB.I_EVENTO_ESOCIAL = FOESOCIAL_LOTES.I_EVENTO_ESOCIAL) AS TFOESOCIAL_EVENTOS_SIMULACAO_EMPRESA");
            lsSql.Append("  WHERE FOESOCIAL_LOTES.CODI_EMP = " + aiEmpresa.ToString());
            lsSql.Append("    AND FOESOCIAL_LOTES.STATUS NOT IN (" + 4 + "," + 6 + ")");
            lsSql.Append("    AND FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL = FOESOCIAL_LOTES.I_EVENTO_ESOCIAL");
            // Order is company, then ORDEM_LOTE, event group and ORDEM_EVENTO. Within the same
            // event, exclusion lots come first (LOTE_EXCLUSAO DESC), and ties fall back to lot
            // number.
            lsSql.Append("  ORDER BY FOESOCIAL_LOTES.CODI_EMP, ORDEM_LOTE, FOESOCIAL_EVENTOS.GRUPO, ORDEM_EVENTO, FOESOCIAL_LOTES.LOTE_EXCLUSAO DESC, FOESOCIAL_LOTES.I_LOTE");
            return lsSql.ToString();
        }
        /// <summary>
        /// Reads only the most recent sending attempt of a lot, the row with the highest
        /// SEQUENCIAL. getSQLInsertLotesEnvios creates each new attempt with MAX + 1, so right
        /// after that insert this query returns the new, still empty row.
        /// </summary>
        public string getSQLListaLotesEnvio(int aiEmpresa, int aiLote)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" SELECT FOESOCIAL_LOTES_ENVIOS.CODI_EMP AS CODI_EMP,");
            lsSql.Append("        FOESOCIAL_LOTES_ENVIOS.I_LOTE AS I_LOTE,");
            lsSql.Append("        FOESOCIAL_LOTES_ENVIOS.SEQUENCIAL AS SEQUENCIAL,");
            lsSql.Append("        FOESOCIAL_LOTES_ENVIOS.XML_ENVIO AS XML_ENVIO,");
            // NULL reply fields come back as 0 or an empty string. The two timestamp columns that
            // were never filled come back as the current timestamp instead of NULL.
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.I_RESPOSTA_ENVIO, 0 ) AS I_RESPOSTA_ENVIO,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.DESCRICAO_RESPOSTA_ENVIO, '' ) AS DESCRICAO_RESPOSTA_ENVIO,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.DATA_HORA_ENVIO, CURRENT TIMESTAMP ) AS DATA_HORA_ENVIO,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.NUMERO_PROTOCOLO, '' ) AS NUMERO_PROTOCOLO,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.I_RESPOSTA_CONSULTA, 0 ) AS I_RESPOSTA_CONSULTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.DESCRICAO_RESPOSTA_CONSULTA, '' ) AS DESCRICAO_RESPOSTA_CONSULTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.HORARIO_CONSULTA, CURRENT TIMESTAMP ) AS HORARIO_CONSULTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.XML_RETORNO_CONSULTA, '' ) AS XML_RETORNO_CONSULTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_LOTES_ENVIOS.XML_RETORNO_ENVIO, '' ) AS XML_RETORNO_ENVIO");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_LOTES_ENVIOS AS FOESOCIAL_LOTES_ENVIOS");
            lsSql.Append("  WHERE FOESOCIAL_LOTES_ENVIOS.CODI_EMP = " + aiEmpresa.ToString());
            lsSql.Append("    AND FOESOCIAL_LOTES_ENVIOS.I_LOTE = " + aiLote.ToString());
            // The correlated subquery picks the top SEQUENCIAL for the same company and lot. A lot
            // with no sending rows returns nothing.
            lsSql.Append("    AND FOESOCIAL_LOTES_ENVIOS.SEQUENCIAL = ( SELECT MAX( SUB.SEQUENCIAL )");
            lsSql.Append("                                                FROM BETHADBA.FOESOCIAL_LOTES_ENVIOS AS SUB");
            lsSql.Append("                                               WHERE SUB.CODI_EMP = FOESOCIAL_LOTES_ENVIOS.CODI_EMP");
            lsSql.Append("                                                 AND SUB.I_LOTE = FOESOCIAL_LOTES_ENVIOS.I_LOTE )");
            return lsSql.ToString();
        }
        /// <summary>
        /// Lists the event data rows behind a lot, in one of two modes. With no receipt, it reads
        /// the unvalidated events (VALIDADO = 0) of one company and lot. With a receipt, it reads
        /// the events holding that receipt number in any company and lot, validated or not, and
        /// ignores aiEmpresa and aiLote.
        /// </summary>
        public string getSQLListaEventosLote(int aiEmpresa, int aiLote, string asRecibo = "")
        {
            StringBuilder lsSql = new StringBuilder();
               
            lsSql.Append(" SELECT FOESOCIAL_DADOS_EVENTOS.CODI_EMP AS CODI_EMP,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_DADOS_EVENTOS AS I_DADOS_EVENTOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_LOTE AS I_LOTE,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.CODIGO_ESOCIAL AS CODIGO_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_EVENTO_ESOCIAL AS I_EVENTO_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.TIPO_ENVIO AS TIPO_ENVIO,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.TABELA_DADOS AS TABELA_DADOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.CHAVE_TABELA_DADOS AS CHAVE_TABELA_DADOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.ID AS ID,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.XML_EVENTO AS XML_EVENTO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.NUMERO_RECIBO, '' ) AS NUMERO_RECIBO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.I_RESPOSTA, 0 ) AS I_RESPOSTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.DESCRICAO_RESPOSTA, '' ) AS DESCRICAO_RESPOSTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.VALIDADO, 0 ) AS VALIDADO,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.AGUARDANDO_AJUSTE AS AGUARDANDO_AJUSTE,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.DATA_HORA_CONCLUSAO, DATE('1900-01-01') ) AS DATA_HORA_CONCLUSAO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.COMPETENCIA_CALCULO, DATE('1900-01-01') ) AS COMPETENCIA_CALCULO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.COMPETENCIA_REENVIAR_CALCULO_APOS_VALIDACAO, DATE('1900-01-01') ) AS COMPETENCIA_REENVIAR_CALCULO,");
            lsSql.Append("        COALESCE( FOESOCIAL_EVENTOS.VALIDAR_SEM_RECIBO, 0 ) AS VALIDAR_SEM_RECIBO,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.GERAR_LIMPEZA_DADOS_ESOCIAL AS GERAR_LIMPEZA_DADOS_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.UTILITARIO_CONVERSAO_REGISTROS_ENVIADOS_OUTRO_BANCO AS UTILITARIO_CONVERSAO_REGISTROS_ENVIADOS_OUTRO_BANCO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.COMPETENCIA_INICIO_VALIDADE, DATE('1900-01-01') ) AS COMPETENCIA_INICIO_VALIDADE");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS AS FOESOCIAL_DADOS_EVENTOS,");
            lsSql.Append("        BETHADBA.FOESOCIAL_LOTES AS FOESOCIAL_LOTES,");
            lsSql.Append("        BETHADBA.FOESOCIAL_EVENTOS AS FOESOCIAL_EVENTOS");
            // Both branches open the WHERE clause. The join conditions appended after the if begin
            // with AND, so each branch must end with a complete condition.
            if(asRecibo == "")
            {
                lsSql.Append("  WHERE FOESOCIAL_DADOS_EVENTOS.CODI_EMP = " + aiEmpresa.ToString());
                lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.I_LOTE = " + aiLote.ToString());
                lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.VALIDADO = 0");
            }
            else
            {
                // The receipt is quoted and escaped by escaparAspas, so a single quote inside it
                // is doubled rather than closing the literal.
                lsSql.Append("  WHERE FOESOCIAL_DADOS_EVENTOS.NUMERO_RECIBO = '" + escaparAspas(asRecibo) + "'");
            }
            
            lsSql.Append(" AND FOESOCIAL_LOTES.CODI_EMP = FOESOCIAL_DADOS_EVENTOS.CODI_EMP");
            lsSql.Append(" AND FOESOCIAL_LOTES.I_LOTE = FOESOCIAL_DADOS_EVENTOS.I_LOTE");
            // Events of lots with status 8 are included only when flagged to be shown on the panel
            // (MOSTRAR_PAINEL_ESOCIAL = 1). Lots with any other status contribute all their
            // matching events.
            lsSql.Append(" AND ((FOESOCIAL_LOTES.STATUS <> 8) OR (FOESOCIAL_LOTES.STATUS = 8 AND FOESOCIAL_DADOS_EVENTOS.MOSTRAR_PAINEL_ESOCIAL = 1))");
            lsSql.Append(" AND FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL = FOESOCIAL_DADOS_EVENTOS.I_EVENTO_ESOCIAL");

            return lsSql.ToString();
        }
        /// <summary>
        /// asChaveEmpregado is pasted after WHERE as a raw condition on FOEMPREGADOS, so it must
        /// already be valid SQL, such as a key string stored in CHAVE_TABELA_DADOS.
        /// </summary>
        public string getSQLNumeroReciboEmpregadoConversao(string asChaveEmpregado)
        {
            StringBuilder lsSql = new StringBuilder();

            lsSql.Append(" SELECT COALESCE(FOEMPREGADOS.NUMERO_RECIBO_VALIDACAO_UTILITARIO_CONVERSAO_OUTRO_BANCO, '') AS NUMERO_RECIBO_VALIDACAO_UTILITARIO_CONVERSAO_OUTRO_BANCO");
            lsSql.Append("  FROM BETHADBA.FOEMPREGADOS AS FOEMPREGADOS");
            lsSql.Append(" WHERE " + asChaveEmpregado);

            return lsSql.ToString();
        }
        /// <summary>
        /// Picks the table and receipt column that hold the automatic-validation receipt for an
        /// imported event. For any event code not listed in the switch, it returns an empty string,
        /// and the caller has to check for that before running it.
        /// </summary>
        public string getSQLNumeroReciboImportacao(int aiEventoESocial, string asChave)
        {
            StringBuilder lsSql = new StringBuilder();

            string lsTabela = "";
            string lsColunaRetorno = "";

            switch (aiEventoESocial)
            {
                case (int)EventosImportacao.S1005:
                    lsTabela = "FOVIGENCIAS_SERVICO";
                    lsColunaRetorno = "NUMERO_RECIBO_ESOCIAL_VALIDACAO_AUTOMATICA_1005";
                    break;
                case (int)EventosImportacao.S2205:
                    lsTabela = "FOEMPREGADOS_ALTERACAO_CADASTRAL";
                    lsColunaRetorno = "NUMERO_RECIBO_ESOCIAL_VALIDACAO_AUTOMATICA";
                    break;
                case (int)EventosImportacao.S2206:
                // S2206 and S2306 share the contractual-change table and column, so both cases
                // fall through to the same assignments.
                case (int)EventosImportacao.S2306:
                    lsTabela = "FOEMPREGADOS_ALTERACAO_CONTRATUAL";
                    lsColunaRetorno = "NUMERO_RECIBO_ESOCIAL_VALIDACAO_AUTOMATICA";
                    break;
            }

            if ( lsTabela != "" && lsColunaRetorno != "")
            {
                // The value is aliased with one fixed column name whichever table was chosen, so
                // the caller reads the same field for every event.
                lsSql.Append(" SELECT COALESCE(" + lsTabela + "." + lsColunaRetorno + ", '') AS NUMERO_RECIBO_ESOCIAL_VALIDACAO_AUTOMATICA");
                lsSql.Append("  FROM BETHADBA." + lsTabela + " AS " + lsTabela );
                // asChave is pasted raw, so its column references must resolve against the chosen
                // table alias.
                lsSql.Append(" WHERE " + asChave);
            }
            else
            {
                lsSql.Append("");
            }

            return lsSql.ToString();
        }
        /// <summary>
        /// Lists the extra source tables and keys linked to one event data row, each one numbered
        /// by SEQUENCIAL.
        /// </summary>
        public string getSQLListaTabelasRelacionadasEvento(int aiCodigoEmpresa, int aiCodigoDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();

            lsSql.Append("  SELECT FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS.CODI_EMP AS CODI_EMP,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS.I_DADOS_EVENTOS AS I_DADOS_EVENTOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS.SEQUENCIAL AS SEQUENCIAL,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS.TABELA_DADOS AS TABELA_DADOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS.CHAVE_TABELA_DADOS AS CHAVE_TABELA_DADOS");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS AS FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS");
            lsSql.Append("  WHERE FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS.CODI_EMP = " + aiCodigoEmpresa.ToString());
            lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS_TABELAS_RELACIONADAS.I_DADOS_EVENTOS = " + aiCodigoDadosEventos.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Fetches the certificate and transmitter data for one company, using the same origin rule
        /// as getSQLListaEmpresas. It has no TIPO filter, so a company with several matching
        /// certificates returns one row per certificate.
        /// </summary>
        public string getSQLSelectDadosCertificado(int ai_empresa)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" SELECT GECERTIFICADOSDIGITAIS.TIPO AS TIPO_CERTIFICADO,");
            lsSql.Append("        GECERTIFICADOSDIGITAIS.NOME_AMIGAVEL AS NOME_AMIGAVEL_CERTIFICADO,");
            lsSql.Append("        COALESCE( GECERTIFICADOSDIGITAIS.SENHA_CERTIFICADO, '' ) AS SENHA_CERTIFICADO,");
            lsSql.Append("        GECERTIFICADOSDIGITAIS.CONTEUDO AS CONTEUDO_CERTIFICADO,");
            lsSql.Append("        FOPARMTO.TIPO_INSCRICAO_TRANSMISSOR_ESOCIAL AS TIPO_INSCRICAO_TRANSMISSOR,");
            lsSql.Append("        FOPARMTO.INSCRICAO_TRANSMISSOR_ESOCIAL AS INSCRICAO_TRANSMISSOR");
            lsSql.Append("   FROM BETHADBA.FOPARMTO AS FOPARMTO,");
            lsSql.Append("        BETHADBA.GECERTIFICADOSDIGITAIS AS GECERTIFICADOSDIGITAIS");
            lsSql.Append("  WHERE FOPARMTO.CODI_EMP = " + ai_empresa.ToString());
            lsSql.Append("    AND ( ( GECERTIFICADOSDIGITAIS.CODI_EMP = FOPARMTO.CODI_EMP AND FOPARMTO.ORIGEM_CERTIFICADO_DIGITAL = 1 ) OR ");
            lsSql.Append("          ( GECERTIFICADOSDIGITAIS.CODI_CON = FOPARMTO.I_CONTADOR_TRANSMISSAO_ESOCIAL AND FOPARMTO.ORIGEM_CERTIFICADO_DIGITAL = 2 ) )");
            return lsSql.ToString();
        }
        /// <summary>
        /// Records the web service reply to a sending attempt, identified by company, lot and
        /// SEQUENCIAL. It writes the reply code, description, returned XML, sent XML and sending
        /// time.
        /// </summary>
        public string getSQLUpdateLoteEnvio(ESocialDadosLotesEnvios aoDadosLotes, int aiCodigoResposta, string asDescricaoResposta, string asXMLRetorno)
        {
            StringBuilder lsSql = new StringBuilder();
            // Both XML values are escaped by doubling single quotes. For the sent XML, the result
            // is written back into aoDadosLotes.xmlEnvio, so reusing that object afterwards gives
            // the escaped text: a quote that became '' would become '''' on a second pass.
            asXMLRetorno = (String)asXMLRetorno.Replace("'", "''");
            aoDadosLotes.xmlEnvio = aoDadosLotes.xmlEnvio.Replace("'", "''");
            lsSql.Append(" UPDATE BETHADBA.FOESOCIAL_LOTES_ENVIOS");
            lsSql.Append("    SET I_RESPOSTA_ENVIO = " + aiCodigoResposta.ToString() + ",");
            lsSql.Append("        DESCRICAO_RESPOSTA_ENVIO = '" + escaparAspas(asDescricaoResposta) + "',");
            lsSql.Append("        XML_RETORNO_ENVIO = '" + asXMLRetorno + "',");
            lsSql.Append("        XML_ENVIO = '" + aoDadosLotes.xmlEnvio.ToString() + "',");
            // The timestamp is formatted as text and converted by DATETIME on the database side,
            // with seconds precision, so milliseconds are dropped.
            lsSql.Append("        DATA_HORA_ENVIO = DATETIME('" + aoDadosLotes.dataHoraEnvio.ToString("yyyy-MM-dd HH:mm:ss") + "'),");
            lsSql.Append("        DATA_PROCESSAMENTO_REGISTRO = CURRENT TIMESTAMP");
            lsSql.Append("  WHERE CODI_EMP = " + aoDadosLotes.codigoEmpresa.ToString());
            lsSql.Append("    AND I_LOTE = " + aoDadosLotes.codigoLote.ToString());
            lsSql.Append("    AND SEQUENCIAL = " + aoDadosLotes.sequencial.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Stores the protocol number returned for a sending attempt. It is escaped, and the same
        /// company, lot and SEQUENCIAL key is used as in getSQLUpdateLoteEnvio.
        /// </summary>
        public string getSQLUpdateNumeroProtocoloLoteEnvio(ESocialDadosLotesEnvios aoDadosLotes, string asNumeroProtocolo)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" UPDATE BETHADBA.FOESOCIAL_LOTES_ENVIOS");
            lsSql.Append("    SET NUMERO_PROTOCOLO = '" + escaparAspas(asNumeroProtocolo) + "',");
            lsSql.Append("        DATA_PROCESSAMENTO_REGISTRO = CURRENT TIMESTAMP");
            lsSql.Append("  WHERE CODI_EMP = " + aoDadosLotes.codigoEmpresa.ToString());
            lsSql.Append("    AND I_LOTE = " + aoDadosLotes.codigoLote.ToString());
            lsSql.Append("    AND SEQUENCIAL = " + aoDadosLotes.sequencial.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Sets a lot's status and its invalidated-events flag, and stamps the processing time.
        /// Both integers are written as given, with no range check.
        /// </summary>
        public string getSQLUpdateLote(ESocialDadosLote aoDadosLote, int aiStatus, int aiPossuiEventosInvalidados)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" UPDATE BETHADBA.FOESOCIAL_LOTES");
            lsSql.Append("    SET STATUS = " + aiStatus.ToString() + ", ");
            lsSql.Append("        DATA_PROCESSAMENTO_REGISTRO = CURRENT TIMESTAMP, ");
            lsSql.Append("        POSSUI_EVENTOS_INVALIDADOS = " + aiPossuiEventosInvalidados);
            lsSql.Append("  WHERE CODI_EMP = " + aoDadosLote.codigoEmpresa.ToString());
            lsSql.Append("    AND I_LOTE = " + aoDadosLote.codigoLote.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Adds an occurrence (such as an error returned for the lot) under a specific sending
        /// attempt and occurrence type.
        /// </summary>
        public string getSQLInsertOcorrenciaEnvioLote(ESocialDadosLotesEnvios aoDadosLotes, int aiCodigoResposta, string asDescricao, string asLocalizacao, int aiTipoOcorrencia)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" INSERT INTO BETHADBA.FOESOCIAL_LOTES_ENVIOS_OCORRENCIAS (SEQUENCIAL_OCORRENCIAS, CODI_EMP, I_LOTE, SEQUENCIAL, TIPO, I_RESPOSTA, DESCRICAO_RESPOSTA, LOCALIZACAO) VALUES (");
            // The new SEQUENCIAL_OCORRENCIAS is the current maximum + 1 within the same company,
            // lot, sending sequential and type, or 1 when none exist. For example, existing 1, 2
            // and 3 give 4. The number is computed inside the INSERT itself rather than in a
            // separate query.
            lsSql.Append("( SELECT COALESCE( MAX( SUB.SEQUENCIAL_OCORRENCIAS ), 0 ) + 1 ");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_LOTES_ENVIOS_OCORRENCIAS SUB ");
            lsSql.Append("  WHERE SUB.CODI_EMP = " + aoDadosLotes.codigoEmpresa.ToString() + " AND SUB.I_LOTE = " + aoDadosLotes.codigoLote.ToString());
            lsSql.Append("    AND SUB.SEQUENCIAL = " + aoDadosLotes.sequencial.ToString() + " AND SUB.TIPO = " + aiTipoOcorrencia.ToString() + " ),");
            lsSql.Append(aoDadosLotes.codigoEmpresa.ToString() + ",");
            lsSql.Append(aoDadosLotes.codigoLote.ToString() + ",");
            lsSql.Append(aoDadosLotes.sequencial.ToString() + ",");
            lsSql.Append(aiTipoOcorrencia.ToString() + ",");
            lsSql.Append(aiCodigoResposta.ToString() + ",");
            // asDescricao and asLocalizacao are appended with no quotes added, so the caller must
            // pass complete SQL literals, already quoted and escaped (or NULL).
            lsSql.Append(asDescricao.ToString() + ",");
            lsSql.Append(asLocalizacao.ToString() + " )");
            return lsSql.ToString();
        }
        /// <summary>
        /// Writes the result of querying a sent lot, identified by company, lot and SEQUENCIAL.
        /// </summary>
        public string getSQLUpdateLoteConsulta(ESocialDadosLotesEnvios aoDadosLotes)
        {
            StringBuilder lsSql = new StringBuilder();
            // Unlike getSQLUpdateLoteEnvio, the escaped XML here is kept in a local variable, so
            // aoDadosLotes.xmlRetornoConsulta is left unescaped.
            string xmlRetornoConsulta = aoDadosLotes.xmlRetornoConsulta;
            xmlRetornoConsulta = xmlRetornoConsulta.Replace("'", "''");

            lsSql.Append(" UPDATE BETHADBA.FOESOCIAL_LOTES_ENVIOS");
            lsSql.Append("    SET I_RESPOSTA_CONSULTA = " + aoDadosLotes.codigoRespostaConsulta.ToString() + ",");
            lsSql.Append("        DESCRICAO_RESPOSTA_CONSULTA = '" + escaparAspas(aoDadosLotes.descricaoRespostaConsulta) + "',");
            lsSql.Append("        XML_RETORNO_CONSULTA = '" + xmlRetornoConsulta + "',");
            lsSql.Append("        HORARIO_CONSULTA = DATETIME('" + aoDadosLotes.horarioConsulta.ToString("yyyy-MM-dd HH:mm:ss") + "'),");
            lsSql.Append("        DATA_PROCESSAMENTO_REGISTRO = CURRENT TIMESTAMP");
            lsSql.Append("  WHERE CODI_EMP = " + aoDadosLotes.codigoEmpresa.ToString());
            lsSql.Append("    AND I_LOTE = " + aoDadosLotes.codigoLote.ToString());
            lsSql.Append("    AND SEQUENCIAL = " + aoDadosLotes.sequencial.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Adds a reply occurrence to one event data row. Like getSQLInsertOcorrenciaEnvioLote, the
        /// description and location must arrive as ready SQL literals.
        /// </summary>
        public string getSQLInsertOcorrenciaEventos(ESocialDadosEventos aESocialDadosEventos, int aiCodigoResposta, string asDescricao, string asLocalizacao)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" INSERT INTO BETHADBA.FOESOCIAL_DADOS_EVENTOS_OCORRENCIAS (SEQUENCIAL, CODI_EMP, I_DADOS_EVENTOS, I_RESPOSTA, DESCRICAO, LOCALIZACAO) VALUES (");
            // Numbers the occurrence as MAX + 1 within the event, starting at 1. After
            // getSQLDeleteOcorrenciaEventos clears an event, numbering starts again from 1.
            lsSql.Append(" ( SELECT COALESCE( MAX( SUB.SEQUENCIAL ), 0 ) + 1 ");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS_OCORRENCIAS SUB ");
            lsSql.Append("  WHERE SUB.CODI_EMP = " + aESocialDadosEventos.codigoEmpresa.ToString() + " AND SUB.I_DADOS_EVENTOS = " + aESocialDadosEventos.codigoDadosEventos.ToString() + " ),");
            lsSql.Append(aESocialDadosEventos.codigoEmpresa.ToString() + ",");
            lsSql.Append(aESocialDadosEventos.codigoDadosEventos.ToString() + ",");
            lsSql.Append(aiCodigoResposta.ToString() + ",");
            lsSql.Append(asDescricao.ToString() + ",");
            lsSql.Append(asLocalizacao.ToString() + " )");
            return lsSql.ToString();
        }
        /// <summary>
        /// Writes the processing outcome of one event data row: receipt, reply, validated and
        /// awaiting-adjustment flags, conclusion time, and, depending on flags, details of the
        /// excluded event, the duplicate flag and the validation type.
        /// </summary>
        public string getSQLUpdateEventos(ESocialDadosEventos aESocialDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();

            // True only for a validated event whose code is S3000. Only then are the details of
            // the event it excluded recorded.
            Boolean lbEvento3000 = aESocialDadosEventos.validado == 1 && aESocialDadosEventos.codigoEventoESocial == (int)Eventos.S3000;

            lsSql.Append(" UPDATE BETHADBA.FOESOCIAL_DADOS_EVENTOS");
            // numeroRecibo is escaped with Replace called on the string itself, so it must not be
            // null here; a null value throws NullReferenceException. The description goes through
            // escaparAspas, which lets null through.
            lsSql.Append("    SET NUMERO_RECIBO = '" + aESocialDadosEventos.numeroRecibo.Replace("'","''") + "',");
            lsSql.Append("        I_RESPOSTA = " + aESocialDadosEventos.codigoResposta.ToString() + ",");
            lsSql.Append("        DESCRICAO_RESPOSTA = '" + escaparAspas(aESocialDadosEventos.descricaoResposta) + "',");
            lsSql.Append("        VALIDADO = " + aESocialDadosEventos.validado.ToString() + ",");
            lsSql.Append("        AGUARDANDO_AJUSTE = " + aESocialDadosEventos.aguardandoAjuste.ToString() + ",");

            // Each optional SET item ends in a comma. This holds together because
            // DATA_HORA_CONCLUSAO is always appended after them, so any combination of optional
            // items still yields a valid list.
            if(lbEvento3000 && aESocialDadosEventos.dadosEventosExcluidos3000 != null)
            {
                lsSql.Append(" I_EVENTO_ESOCIAL_EXCLUIDO = " + aESocialDadosEventos.dadosEventosExcluidos3000.eventoESocial.ToString() + ",");
                lsSql.Append(" NUMERO_RECIBO_EXCLUIDO = '" + escaparAspas(aESocialDadosEventos.dadosEventosExcluidos3000.numeroRecibo.ToString()) + "',");
            }
            // INCLUSAO_DUPLICADA is written only when it is 1, so this statement never resets a
            // stored 1 back to 0.
            if(aESocialDadosEventos.inclusaoDuplicada == 1)
            {
                lsSql.Append(" INCLUSAO_DUPLICADA = " + aESocialDadosEventos.inclusaoDuplicada.ToString() + ",");
            }
            // TIPO_VALIDACAO is written from the object when utilitarioConversao is 0. It is
            // forced to 4 when the row comes from the conversion utility and importacaoESocial is
            // set, and left untouched otherwise.
            if (aESocialDadosEventos.utilitarioConversao == 0)
            {
                lsSql.Append(" TIPO_VALIDACAO = " + aESocialDadosEventos.tipoValidacao.ToString() + ",");
            }
            else if (aESocialDadosEventos.importacaoESocial)
            {
                lsSql.Append(" TIPO_VALIDACAO = " + 4.ToString() + ",");
            }

            lsSql.Append("        DATA_HORA_CONCLUSAO = DATETIME('" + aESocialDadosEventos.dataHoraConclusao.ToString("yyyy-MM-dd HH:mm:ss") + "'),");
            lsSql.Append("        DATA_PROCESSAMENTO_REGISTRO = CURRENT TIMESTAMP");
            lsSql.Append("  WHERE CODI_EMP = " + aESocialDadosEventos.codigoEmpresa.ToString());
            lsSql.Append("    AND I_DADOS_EVENTOS = " + aESocialDadosEventos.codigoDadosEventos.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Removes all occurrences of one event data row, for example before its new reply
        /// occurrences are inserted.
        /// </summary>
        public string getSQLDeleteOcorrenciaEventos(ESocialDadosEventos aESocialDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" DELETE FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS_OCORRENCIAS ");
            lsSql.Append(" WHERE CODI_EMP = " + aESocialDadosEventos.codigoEmpresa.ToString());
            lsSql.Append("   AND I_DADOS_EVENTOS = " + aESocialDadosEventos.codigoDadosEventos.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Sets a send-marker column to 1 in the event's source table once the event is validated.
        /// When the helper chooses no column, or the event is not validated, it returns an empty
        /// string, so the caller must skip empty results.
        /// </summary>
        public string getSQLUpdateTabelaDados(ESocialDadosEventos aeSocialDadosEventos, int codigoEvento, String asTabela, String lsChave, int aiDataInicioFim = 0)
        {
            StringBuilder lsSql = new StringBuilder();
            String lsEnviarESocial = string.Empty;

            getColunasAtualizarTabelaDados(ref lsEnviarESocial, aeSocialDadosEventos, asTabela, aiDataInicioFim, codigoEvento);

            if (aeSocialDadosEventos.validado == 1 && !string.IsNullOrEmpty(lsEnviarESocial))
            {
                // The helper supplies only the column name, and the value 1 is appended here.
                lsEnviarESocial += " = 1";

                lsSql.Append(" UPDATE BETHADBA." + asTabela.ToString());
                lsSql.Append("    SET " + lsEnviarESocial);
                // lsChave is pasted raw, so it must be a WHERE condition valid for asTabela.
                lsSql.Append("  WHERE " + lsChave.ToString());
            }

            return lsSql.ToString();
        }
        /// <summary>
        /// Chooses which marker column getSQLUpdateTabelaDados sets, passing the result through the
        /// ref parameter. Only events S2200 or S2300 on table FOAFASTAMENTOS (compared
        /// case-insensitively through ToUpper) with aiDataInicioFim equal to 1 choose
        /// ENVIAR_ESOCIAL_S_2230_DATA_FIM. Every other combination leaves asEnviarESocial as it was
        /// passed in.
        /// </summary>
        void getColunasAtualizarTabelaDados(ref String asEnviarESocial, ESocialDadosEventos aeSocialDadosEventos, String asTabela, int aiDataInicioFim, int aiCodigoEvento)
        {
            switch (aiCodigoEvento)
            {
                case (int)Eventos.S2200:
                case (int)Eventos.S2300:
                    if (asTabela.ToUpper() == "FOAFASTAMENTOS")
                    {
                        // A return here leaves asEnviarESocial unchanged. The caller passes it in
                        // empty, so no update is produced.
                        if (aiDataInicioFim != 1)
                        {
                            return;
                        }
                        if (aiCodigoEvento == (int)Eventos.S2200 || aiCodigoEvento == (int)Eventos.S2300)
                        {
                            asEnviarESocial = "ENVIAR_ESOCIAL_S_2230_DATA_FIM";
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Stores the signed event XML. The quotes are escaped first, and the escaped text is
        /// written back into aESocialDadosEventos.xmlEvento, which therefore holds the escaped form
        /// after the call.
        /// </summary>
        public string getSQLUpdateAssinaturaEventos(ESocialDadosEventos aESocialDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();

            String lsEncoding = aESocialDadosEventos.xmlEvento.Replace("'", "''");
            // Encoding to UTF-8 and decoding again gives back the same text for well-formed
            // strings. Unpaired surrogate characters come back as U+FFFD replacement characters.
            byte[] utf8Bytes = System.Text.Encoding.UTF8.GetBytes(lsEncoding);
            aESocialDadosEventos.xmlEvento = System.Text.Encoding.UTF8.GetString(utf8Bytes);
            lsSql.Append(" UPDATE BETHADBA.FOESOCIAL_DADOS_EVENTOS");
            lsSql.Append("    SET XML_EVENTO = '" + aESocialDadosEventos.xmlEvento.ToString() + "'");
            lsSql.Append("  WHERE CODI_EMP = " + aESocialDadosEventos.codigoEmpresa.ToString());
            lsSql.Append("    AND I_DADOS_EVENTOS = " + aESocialDadosEventos.codigoDadosEventos.ToString());
            return lsSql.ToString();
        }
        /// <summary>
        /// Lists the events that have the given event as a predecessor and are marked for automatic
        /// generation (GERAR_AUTOMATICO = 1), so the caller can queue them after the predecessor is
        /// handled.
        /// </summary>
        public string getSQLListaEventosESocialSucessores(int aiCodigoEventoESocial, int aiEmpresa)
        {
            StringBuilder lsSql = new StringBuilder();

            lsSql.Append("  SELECT FOESOCIAL_EVENTOS_ANTECESSORES.I_EVENTO_ESOCIAL AS I_EVENTO_ESOCIAL");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_EVENTOS_ANTECESSORES AS FOESOCIAL_EVENTOS_ANTECESSORES,");
            lsSql.Append("        BETHADBA.FOESOCIAL_EVENTOS AS FOESOCIAL_EVENTOS");
            lsSql.Append("  WHERE FOESOCIAL_EVENTOS_ANTECESSORES.I_EVENTO_ESOCIAL_ANTECESSOR = " + aiCodigoEventoESocial.ToString());
            lsSql.Append("    AND FOESOCIAL_EVENTOS_ANTECESSORES.I_EVENTO_ESOCIAL = FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL");
            lsSql.Append("    AND FOESOCIAL_EVENTOS.GERAR_AUTOMATICO = 1");
            return lsSql.ToString();
        }
        /// <summary>
        /// Builds a call to the database routine that queues an event for generation. The default
        /// DateTime stands for "not given": a missing competence is sent as NULL, and a missing
        /// execution date as DATE('1900-01-01').
        /// </summary>
        public string getSQLInserirFilaEventosGerar(int aiEmpresa, int aiEvento, int aiExclusao = 0, DateTime adCompetenciaCalculo = new DateTime(), DateTime adDataExecucaoEvento = new DateTime(), int aiUtilitarioConversao = 0)
        {
            String lsSql = "";

            String lsCompetencia = "NULL";
            String lsDataExecucao = "DATE('1900-01-01')";
            if (adCompetenciaCalculo != new DateTime())
            {
                lsCompetencia = "DATE('" + adCompetenciaCalculo.ToString("yyyy-MM-dd") + "')";
            }
            if (adDataExecucaoEvento != new DateTime())
            {
                lsDataExecucao = "DATE('" + adDataExecucaoEvento.ToString("yyyy-MM-dd") + "')";
            }
            // The routine's arguments are: company, event, execution date, competence, a fixed
            // date, two zeros, the conversion-utility flag, and last the exclusion flag. This is
            // not the order of the method's own parameters, so keep this order if either side
            // changes.
            lsSql = "CALL DSDBA.FG_FO_INSERIR_EVENTOS_FILA_ESOCIAL(" + aiEmpresa.ToString() + "," + aiEvento.ToString() + "," + lsDataExecucao.ToString() + "," +
                    lsCompetencia.ToString() + ",DATE('1900-01-01'),0,0," + aiUtilitarioConversao.ToString() + "," + aiExclusao.ToString() + ")";
            return lsSql;
        }
        /// <summary>
        /// Lists the companies centralized under aiEmpresa, leaving out those whose centralizer
        /// lives in another database. Passing 0 matches the companies whose centralizer is NULL,
        /// because of the COALESCE.
        /// </summary>
        public string getSQLListaEmpresasCentralizadas(int aiEmpresa)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" SELECT DISTINCT( FOPARMTO.CODI_EMP ) AS CODI_EMP_CENTRALIZADA");
            lsSql.Append("   FROM BETHADBA.FOPARMTO AS FOPARMTO");
            lsSql.Append("  WHERE COALESCE( FOPARMTO.EMPRESA_CENTRALIZADORA_ESOCIAL, 0 ) = " + aiEmpresa.ToString());
            lsSql.Append("    AND COALESCE( FOPARMTO.POSSUI_EMPRESA_CENTRALIZADORA_ESOCIAL_OUTRO_BANCO_DADOS, 0 ) = 0");
            return lsSql.ToString();
        }
        /// <summary>
        /// Counts pending company-exclusion work for S1000 with data cleanup: queued rows whose
        /// status is not 3, plus unvalidated events of TIPO_ENVIO 3. The outer SUM adds both
        /// counts.
        /// </summary>
        public string getSQLExisteExclusaoEmpresaCentralizada(int aiEmpresa)
        {
            StringBuilder lsSql = new StringBuilder();

            lsSql.Append(" SELECT SUM( QUANTIDADE ) AS QUANTIDADE");
            lsSql.Append("   FROM ( SELECT COUNT(1) AS QUANTIDADE");
            lsSql.Append("            FROM BETHADBA.FOESOCIAL_FILA_EVENTOS_GERAR AS FOESOCIAL_FILA_EVENTOS_GERAR");
            lsSql.Append("           WHERE FOESOCIAL_FILA_EVENTOS_GERAR.CODI_EMP = " + aiEmpresa.ToString());
            lsSql.Append("             AND FOESOCIAL_FILA_EVENTOS_GERAR.I_EVENTO_ESOCIAL = " + (int)Eventos.S1000);
            lsSql.Append("             AND FOESOCIAL_FILA_EVENTOS_GERAR.GERAR_EVENTO_EXCLUSAO = 1");
            lsSql.Append("             AND FOESOCIAL_FILA_EVENTOS_GERAR.STATUS <> " + 3);
            lsSql.Append("             AND FOESOCIAL_FILA_EVENTOS_GERAR.GERAR_LIMPEZA_DADOS_ESOCIAL = 1");
            // UNION ALL keeps both count rows even when they are equal. With plain UNION, counts
            // of 1 and 1 would merge into one row and SUM would give 1 instead of 2.
            lsSql.Append("           UNION ALL");
            lsSql.Append("          SELECT COUNT(1) AS QUANTIDADE");
            lsSql.Append("            FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS AS FOESOCIAL_DADOS_EVENTOS");
            lsSql.Append("           WHERE FOESOCIAL_DADOS_EVENTOS.CODI_EMP = " + aiEmpresa.ToString());
            lsSql.Append("             AND FOESOCIAL_DADOS_EVENTOS.I_EVENTO_ESOCIAL = " + (int)Eventos.S1000);
            lsSql.Append("             AND FOESOCIAL_DADOS_EVENTOS.TIPO_ENVIO = " + 3);
            lsSql.Append("             AND FOESOCIAL_DADOS_EVENTOS.VALIDADO = 0");
            lsSql.Append("             AND FOESOCIAL_DADOS_EVENTOS.GERAR_LIMPEZA_DADOS_ESOCIAL = 1 ) AS TEXCLUSAO_EMPRESA");
            return lsSql.ToString();
        }
        /// <summary>
        /// Same check as the first half of getSQLExisteExclusaoEmpresaCentralizada: only the
        /// generation queue is counted, not events already generated.
        /// </summary>
        public string getSQLExisteExclusaoEmpresa(int aiEmpresa)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append("SELECT COUNT(1) AS QUANTIDADE");
            lsSql.Append("  FROM BETHADBA.FOESOCIAL_FILA_EVENTOS_GERAR AS FOESOCIAL_FILA_EVENTOS_GERAR");
            lsSql.Append(" WHERE FOESOCIAL_FILA_EVENTOS_GERAR.CODI_EMP = " + aiEmpresa.ToString());
            lsSql.Append("   AND FOESOCIAL_FILA_EVENTOS_GERAR.I_EVENTO_ESOCIAL = " + (int)Eventos.S1000);
            lsSql.Append("   AND FOESOCIAL_FILA_EVENTOS_GERAR.GERAR_EVENTO_EXCLUSAO = 1");
            lsSql.Append("   AND FOESOCIAL_FILA_EVENTOS_GERAR.STATUS <> " + 3);
            lsSql.Append("   AND FOESOCIAL_FILA_EVENTOS_GERAR.GERAR_LIMPEZA_DADOS_ESOCIAL = 1");
            return lsSql.ToString();
        }
        /// <summary>
        /// Calls the database routine that clears a company's eSocial data. The text holds only the
        /// company code.
        /// </summary>
        public string getSQLLimparDadosEmpresa(int aiEmpresa)
        {
            String lsSql = "";

            lsSql = "CALL DSDBA.PC_FO_LIMPAR_DADOS_ESOCIAL( " + aiEmpresa.ToString() + " )";

            return lsSql;
        }
        /// <summary>
        /// Calls the routine that processes the exclusion of one event data row. aiEnviarEsocial
        /// defaults to 1 and is passed as the third argument.
        /// </summary>
        public string getSQLLimparDadosRegistro(int aiEmpresa, int aiDadosEventos, int aiEnviarEsocial = 1)
        {
            String lsSql = "";

            lsSql = "CALL DSDBA.FG_FO_ESOCIAL_PROCESSAR_EXCLUSAO_REGISTRO( " + aiEmpresa.ToString() + "," + aiDadosEventos.ToString() + "," + aiEnviarEsocial.ToString() + " )";

            return lsSql;
        }
        /// <summary>
        /// Marks the company's initial registration as sent in its parameters row.
        /// </summary>
        public string getSQLUpdateCadastramentoInicialEnviadoEmpresasCentralizadas(int aiEmpresa)
        {
            String lsSql = "";
            lsSql = "UPDATE BETHADBA.FOPARMTO SET CADASTRAMENTO_INICIAL_ENVIADO_ESOCIAL = 1 WHERE CODI_EMP = " + aiEmpresa.ToString();
            return lsSql;
        }
        /// <summary>
        /// Produces the same statement text as getSQLUpdateCadastramentoInicialRubricasEnviado;
        /// both mark the initial pay-item registration as sent.
        /// </summary>
        public string getSQLUpdateCadastramentoInicialRubricasEnviadoEmpresasCentralizadas(int aiEmpresa)
        {
            String lsSql = "";
            lsSql = "UPDATE BETHADBA.FOPARMTO SET CADASTRAMENTO_INICIAL_RUBRICAS_ENVIADO_ESOCIAL = 1 WHERE CODI_EMP = " + aiEmpresa.ToString();
            return lsSql;
        }
        /// <summary>
        /// Calls the routine that deletes event data. The argument order is company, event data
        /// row, clean-registration flag, send flag.
        /// </summary>
        public string getSQLExcluirDadosEventos(int aiEmpresa, int aiDadosEventos, int aiLimparTabelaCadastro, int aiEnviarESocial = 1)
        {
            String lsSql = "";

            lsSql = "CALL DSDBA.FG_FO_ESOCIAL_EXCLUIR_DADOS_EVENTOS( " + aiEmpresa.ToString() + "," + aiDadosEventos.ToString() + ", " + aiLimparTabelaCadastro.ToString() + ", " + aiEnviarESocial.ToString() + " )";

            return lsSql;
        }
        /// <summary>
        /// Finds the event data row holding a receipt number, searching every company, so the
        /// caller can resolve what an exclusion event referred to.
        /// </summary>
        public string getSQLDadosEventosExcluido(String asNumeroRecibo)
        {
            StringBuilder lsSql = new StringBuilder();

            lsSql.Append("  SELECT FOESOCIAL_DADOS_EVENTOS.CODI_EMP AS CODI_EMP,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_DADOS_EVENTOS AS I_DADOS_EVENTOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_EVENTO_ESOCIAL AS I_EVENTO_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.TABELA_DADOS AS TABELA_DADOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.CHAVE_TABELA_DADOS AS CHAVE_TABELA_DADOS");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS AS FOESOCIAL_DADOS_EVENTOS");
            lsSql.Append("  WHERE FOESOCIAL_DADOS_EVENTOS.NUMERO_RECIBO = '" + escaparAspas(asNumeroRecibo) + "'");
            return lsSql.ToString();
        }
        public string getSQLUpdateCadastramentoInicialRubricasEnviado(int aiEmpresa)
        {
            String lsSql = "";
            lsSql = "UPDATE BETHADBA.FOPARMTO SET CADASTRAMENTO_INICIAL_RUBRICAS_ENVIADO_ESOCIAL = 1 WHERE CODI_EMP = " + aiEmpresa.ToString();
            return lsSql;
        }
        /// <summary>
        /// Calls a scalar database function through the one-row DUMMY table, so exactly one row
        /// comes back, with a column named EXISTE.
        /// </summary>
        public string getSQLExisteCodigoRepetidoRubricas(int aiEmpresa)
        {
            String lsSql = "";
            lsSql = "SELECT DSDBA.FG_FO_ESOCIAL_EXISTE_CODIGO_REPETIDO_RUBRICAS( " + aiEmpresa.ToString() + ") AS EXISTE FROM DSDBA.DUMMY";
            return lsSql;
        }
        /// <summary>
        /// Clears the retification-exclusion flag on the employee linked to a change record. S2205
        /// uses the registration-change table, and any other event code falls to the
        /// contractual-change table.
        /// </summary>
        public string getSQLUpdateExcluirEventoRetificacaoEmpregado(String asChaveAlteracao, int aiEvento)
        {
            StringBuilder lsSql = new StringBuilder();
            String lsChaveClausula = "";
            String lsTabela = "";

            if (aiEvento == (int)EventosImportacao.S2205)
            {
                lsTabela = "FOEMPREGADOS_ALTERACAO_CADASTRAL";
            }
            else
            {
                lsTabela = "FOEMPREGADOS_ALTERACAO_CONTRATUAL";
            }

            // The raw key is qualified with the change table's name so that its columns do not
            // become ambiguous against FOEMPREGADOS in this joined UPDATE.
            lsChaveClausula = getChaveComTabela(lsTabela, asChaveAlteracao);


            lsSql.Append("UPDATE BETHADBA.FOEMPREGADOS AS FOEMPREGADOS");
            // The column name is built from the event code's decimal digits. For a value of 2206
            // it reads EXCLUIR_EVENTO_S_2206_RETIFICACAO, so a column with that name must exist
            // for every code that reaches here.
            lsSql.Append("   SET FOEMPREGADOS.EXCLUIR_EVENTO_S_" + aiEvento.ToString() + "_RETIFICACAO = 0");
            // UPDATE ... FROM joins the change record to its employee through CODI_EMP and
            // I_EMPREGADOS. Only employees whose flag is still 1 are changed.
            lsSql.Append("  FROM BETHADBA." + lsTabela.ToString() + " AS " + lsTabela.ToString());
            lsSql.Append(" WHERE " + lsChaveClausula.ToString());
            lsSql.Append("   AND " + lsTabela + ".CODI_EMP = FOEMPREGADOS.CODI_EMP");
            lsSql.Append("   AND " + lsTabela + ".I_EMPREGADOS = FOEMPREGADOS.I_EMPREGADOS");
            lsSql.Append("   AND FOEMPREGADOS.EXCLUIR_EVENTO_S_" + aiEvento.ToString() + "_RETIFICACAO = 1");
            return lsSql.ToString();
        }
        /// <summary>
        /// Reads the flag that says whether the record must be sent again after an exclusion. A
        /// NULL flag is read as 0, and the table and key are pasted raw.
        /// </summary>
        public string getSQLSelectEnviarESocialExclusao3000(string lsTabela, string lsChave)
        {
            String lsSql = "";

            lsSql = "SELECT COALESCE(ENVIAR_REGISTRO_APOS_EXCLUSAO_ESOCIAL,0) AS ENVIAR_REGISTRO_APOS_EXCLUSAO_ESOCIAL FROM BETHADBA." + lsTabela.ToString() + " WHERE " + lsChave.ToString();

            return lsSql;
        }
        /// <summary>
        /// Qualifies a raw key with a table name. It prefixes the first token and each token that
        /// follows an AND with "Tabela.". For example, table T and key "CODI_EMP = 1 AND
        /// I_EMPREGADOS = 5" give "T.CODI_EMP = 1 AND T.I_EMPREGADOS = 5 ", with a trailing space.
        /// </summary>
        public string getChaveComTabela(String asTabela, String asChave)
        {
            // Splitting on single spaces means the key must begin with a column name and keep
            // single spaces between tokens. A leading space produces an empty first token and
            // leaves "T." detached from the column. Conditions joined by OR, or opened by a
            // parenthesis, are not prefixed.
            String[] lsChave = asChave.Split(' ');
            asTabela = asTabela + ".";
            asChave = asTabela;
            foreach (String lsParte in lsChave)
            {
                asChave = asChave + lsParte + " ";
                // ToUpper makes a lowercase "and" count as well.
                if (lsParte.ToUpper().Equals("AND"))
                    asChave += asTabela;
            }
            return asChave;
        }

        /// <summary>
        /// Finds the other registrations of the same person (same CPF) in companies of the same
        /// employer group, with each one's rescission count and transfer origin. The group is
        /// defined by the keyed employee's company: the same 8-character root for type 1, or the
        /// identical number for type 2.
        /// </summary>
        public string getSQLEmpregadoTrasferidoMesmoGrupoEmpresa(String asChave)
        {
            StringBuilder lsSql = new StringBuilder();

            // The key is qualified with FOEMPREGADOS. Inside the first LATERAL that alias names
            // the inner table, so the key picks the reference employee there.
            asChave = getChaveComTabela("FOEMPREGADOS", asChave);

            lsSql.Append("SELECT GEEMPRE_GRUPO.CODI_EMP AS CODI_EMP, ");
            lsSql.Append("       FOEMPREGADOS.I_EMPREGADOS AS I_EMPREGADOS, ");
            lsSql.Append("       TD_RESCISAO.EMPREGADO_DEMITIDO AS EMPREGADO_DEMITIDO, ");
            lsSql.Append("       COALESCE(FOEMPREGADOS.TRANSF_CODI_EMP, 0 ) AS EMPRESA_ORIGEM, ");
            lsSql.Append("       COALESCE(FOEMPREGADOS.TRANSF_I_EMPREGADOS, 0 ) AS EMPREGADO_ORIGEM, ");
            lsSql.Append("       TFOEMPREGADOS_CHAVE.CODI_EMP AS CODI_EMP_CHAVE, ");
            lsSql.Append("       TFOEMPREGADOS_CHAVE.I_EMPREGADOS AS I_EMPREGADOS_CHAVE ");
            lsSql.Append("  FROM BETHADBA.GEEMPRE AS GEEMPRE_GRUPO, ");
            lsSql.Append("       BETHADBA.GEEMPRE AS GEEMPRE_CORRENTE, ");
            lsSql.Append("       BETHADBA.FOEMPREGADOS AS FOEMPREGADOS, ");
            // The MAX calls collapse the keyed employee into exactly one row. If the key matches
            // nobody, every value is NULL, the equality tests below fail, and the query returns no
            // rows.
            lsSql.Append("LATERAL( SELECT MAX(FOEMPREGADOS.CODI_EMP) AS CODI_EMP, ");
            lsSql.Append("                MAX(FOEMPREGADOS.I_EMPREGADOS) AS I_EMPREGADOS, ");
            lsSql.Append("                MAX(FOEMPREGADOS.CPF) AS CPF ");
            lsSql.Append("           FROM BETHADBA.FOEMPREGADOS AS FOEMPREGADOS ");
            lsSql.Append("          WHERE " + asChave + " ) AS TFOEMPREGADOS_CHAVE,    ");
            // Counts the employee's rescissions of TIPO 1, so EMPREGADO_DEMITIDO is 0 when there
            // are none and may be greater than 1.
            lsSql.Append("LATERAL( SELECT COUNT(1) AS EMPREGADO_DEMITIDO ");
            lsSql.Append("           FROM BETHADBA.FORESCISOES AS FORESCISOES ");
            lsSql.Append("          WHERE FORESCISOES.CODI_EMP = FOEMPREGADOS.CODI_EMP ");
            lsSql.Append("            AND FORESCISOES.I_EMPREGADOS = FOEMPREGADOS.I_EMPREGADOS ");
            lsSql.Append("            AND FORESCISOES.TIPO = 1 ) AS TD_RESCISAO ");
            lsSql.Append("WHERE GEEMPRE_CORRENTE.CODI_EMP = TFOEMPREGADOS_CHAVE.CODI_EMP ");
            // Companies with any type other than 1 or 2 match neither branch, so they produce no
            // rows.
            lsSql.Append("  AND ( ( GEEMPRE_CORRENTE.TINS_EMP = 1 AND GEEMPRE_GRUPO.TINS_EMP = GEEMPRE_CORRENTE.TINS_EMP AND LEFT(GEEMPRE_CORRENTE.CGCE_EMP, 8 ) = LEFT( GEEMPRE_GRUPO.CGCE_EMP, 8 ) ) OR ");
            lsSql.Append("        ( GEEMPRE_CORRENTE.TINS_EMP = 2 AND GEEMPRE_GRUPO.TINS_EMP = GEEMPRE_CORRENTE.TINS_EMP AND GEEMPRE_CORRENTE.CGCE_EMP = GEEMPRE_GRUPO.CGCE_EMP ) ) ");
            lsSql.Append("  AND FOEMPREGADOS.CODI_EMP = GEEMPRE_GRUPO.CODI_EMP ");
            lsSql.Append("  AND FOEMPREGADOS.CPF      = TFOEMPREGADOS_CHAVE.CPF ");
            // Excludes the reference registration itself but keeps other registrations of the same
            // CPF inside the same company.
            lsSql.Append("  AND (( FOEMPREGADOS.CODI_EMP <> TFOEMPREGADOS_CHAVE.CODI_EMP ) OR ");
            lsSql.Append("       ( FOEMPREGADOS.CODI_EMP = TFOEMPREGADOS_CHAVE.CODI_EMP AND FOEMPREGADOS.I_EMPREGADOS <> TFOEMPREGADOS_CHAVE.I_EMPREGADOS)) ");
            lsSql.Append("ORDER BY FOEMPREGADOS.I_EMPREGADOS ");

            return lsSql.ToString();
        }
        /// <summary>
        /// Counts queued S1210 generations for the event's company whose competence falls on the
        /// same day. DATE() drops the time portion on both sides before comparing.
        /// </summary>
        public string getSQLExisteEnvioEnvio1210Competencia(ESocialDadosEventos aESocialDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append("SELECT COUNT(1) AS QUANTIDADE");
            lsSql.Append("  FROM BETHADBA.FOESOCIAL_FILA_EVENTOS_GERAR AS FOESOCIAL_FILA_EVENTOS_GERAR");
            lsSql.Append(" WHERE FOESOCIAL_FILA_EVENTOS_GERAR.CODI_EMP = " + aESocialDadosEventos.codigoEmpresa.ToString());
            lsSql.Append("   AND FOESOCIAL_FILA_EVENTOS_GERAR.I_EVENTO_ESOCIAL = " + (int)Eventos.S1210);
            lsSql.Append("   AND DATE(FOESOCIAL_FILA_EVENTOS_GERAR.COMPETENCIA_CALCULO) = DATE('"+ aESocialDadosEventos.competenciaCalculo.ToString("yyyy-MM-dd")+"')");
            return lsSql.ToString();
        }
        /// <summary>
        /// Lists manual validations with status 1 that are waiting to be processed. It uses the
        /// same certificate origin and A3 filters as getSQLListaEmpresas, so both queries pick the
        /// same set of companies.
        /// </summary>
        public string getSQLSelectDadosEventosValidadosManualmentePendentes(int aiTipoWebService, int aiEmpresaA3)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append("      SELECT FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.CODI_EMP AS CODI_EMP,");
            lsSql.Append("            FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.I_DADOS_EVENTOS AS I_DADOS_EVENTOS,");
            lsSql.Append("            FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.NUMERO_RECIBO AS NUMERO_RECIBO,");
            lsSql.Append("            FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.DATA_VALIDADO AS DATA_VALIDADO");
            lsSql.Append("       FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE AS FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE");
            lsSql.Append(" INNER JOIN BETHADBA.GEEMPRE AS GEEMPRE");
            lsSql.Append("         ON (FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.CODI_EMP = GEEMPRE.CODI_EMP)");
            lsSql.Append(" INNER JOIN BETHADBA.FOPARMTO AS FOPARMTO");
            lsSql.Append("         ON (GEEMPRE.CODI_EMP = FOPARMTO.CODI_EMP)");
            lsSql.Append(" INNER JOIN BETHADBA.GECERTIFICADOSDIGITAIS AS GECERTIFICADOSDIGITAIS");
            lsSql.Append("         ON ((FOPARMTO.ORIGEM_CERTIFICADO_DIGITAL = 1 AND GECERTIFICADOSDIGITAIS.CODI_EMP = FOPARMTO.CODI_EMP)");
            lsSql.Append("             OR (FOPARMTO.ORIGEM_CERTIFICADO_DIGITAL = 2 AND GECERTIFICADOSDIGITAIS.CODI_CON = FOPARMTO.I_CONTADOR_TRANSMISSAO_ESOCIAL))");
            lsSql.Append("      WHERE FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.STATUS = " + 1);
            lsSql.Append("        AND FOPARMTO.WEB_SERVICE_ESOCIAL = " + (int)aiTipoWebService);
            if (aiEmpresaA3 == 0)
            {
                lsSql.Append("    AND GECERTIFICADOSDIGITAIS.TIPO = " + 1);
            }
            else
            {
                lsSql.Append("    AND GECERTIFICADOSDIGITAIS.TIPO = " + 2);
                lsSql.Append("    AND GEEMPRE.CODI_EMP = " + aiEmpresaA3);
            }
            // Oldest validations come first, with ties broken by company and event data row.
            lsSql.Append("   ORDER BY FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE.DATA_VALIDADO, CODI_EMP, I_DADOS_EVENTOS");
            return lsSql.ToString();
        }
        /// <summary>
        /// Sets the processing status and time of one manual validation. The status is written as
        /// given.
        /// </summary>
        public string getSQLUpdateDadosEventoValidadoManualmente(int aiCodigoEmpresa, int aiCodigoDadosEventos, DateTime adtDataProcessamento, int aiStatus)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append("UPDATE BETHADBA.FOESOCIAL_DADOS_EVENTOS_VALIDADOS_MANUALMENTE");
            lsSql.Append("   SET STATUS = " + aiStatus + ",");
            lsSql.Append("       DATA_HORA_PROCESSAMENTO = DATETIME('" + adtDataProcessamento.ToString("yyyy-MM-dd HH:mm:ss") + "')");
            lsSql.Append(" WHERE CODI_EMP = " + aiCodigoEmpresa);
            lsSql.Append("   AND I_DADOS_EVENTOS = " + aiCodigoDadosEventos);
            return lsSql.ToString();
        }
        /// <summary>
        /// Reads one event data row by company and code with its event settings. Unlike
        /// getSQLListaEventosLote, it has no lot join and does not return COMPETENCIA_CALCULO or
        /// the conversion-utility column, so code reading the result must not expect them.
        /// </summary>
        public string getSQLSelectDadosEvento(int aiCodigoEmpresa, int aiCodigoDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();

            lsSql.Append(" SELECT FOESOCIAL_DADOS_EVENTOS.CODI_EMP AS CODI_EMP,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_DADOS_EVENTOS AS I_DADOS_EVENTOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_LOTE AS I_LOTE,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.CODIGO_ESOCIAL AS CODIGO_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.I_EVENTO_ESOCIAL AS I_EVENTO_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.TIPO_ENVIO AS TIPO_ENVIO,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.TABELA_DADOS AS TABELA_DADOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.CHAVE_TABELA_DADOS AS CHAVE_TABELA_DADOS,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.ID AS ID,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.XML_EVENTO AS XML_EVENTO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.NUMERO_RECIBO, '' ) AS NUMERO_RECIBO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.I_RESPOSTA, 0 ) AS I_RESPOSTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.DESCRICAO_RESPOSTA, '' ) AS DESCRICAO_RESPOSTA,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.VALIDADO, 0 ) AS VALIDADO,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.AGUARDANDO_AJUSTE AS AGUARDANDO_AJUSTE,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.DATA_HORA_CONCLUSAO, DATE('1900-01-01') ) AS DATA_HORA_CONCLUSAO,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.COMPETENCIA_REENVIAR_CALCULO_APOS_VALIDACAO, DATE('1900-01-01') ) AS COMPETENCIA_REENVIAR_CALCULO,");
            lsSql.Append("        COALESCE( FOESOCIAL_EVENTOS.VALIDAR_SEM_RECIBO, 0 ) AS VALIDAR_SEM_RECIBO,");
            lsSql.Append("        FOESOCIAL_DADOS_EVENTOS.GERAR_LIMPEZA_DADOS_ESOCIAL AS GERAR_LIMPEZA_DADOS_ESOCIAL,");
            lsSql.Append("        COALESCE( FOESOCIAL_DADOS_EVENTOS.COMPETENCIA_INICIO_VALIDADE, DATE('1900-01-01') ) AS COMPETENCIA_INICIO_VALIDADE");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS AS FOESOCIAL_DADOS_EVENTOS,");
            lsSql.Append("        BETHADBA.FOESOCIAL_EVENTOS AS FOESOCIAL_EVENTOS");
            lsSql.Append("  WHERE FOESOCIAL_DADOS_EVENTOS.CODI_EMP = " + aiCodigoEmpresa);
            lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.I_DADOS_EVENTOS = " + aiCodigoDadosEventos);
            lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.I_EVENTO_ESOCIAL = FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL");
            return lsSql.ToString();
        }
        /// <summary>
        /// Reads one lot with its event group and exclusion flag. The ORDER BY only matters if the
        /// key matches more than one row.
        /// </summary>
        public string getSQLSelectLote(int aiEmpresa, int aiCodigoLote)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" SELECT FOESOCIAL_LOTES.CODI_EMP AS CODI_EMP,");
            lsSql.Append("        FOESOCIAL_LOTES.I_LOTE AS I_LOTE,");
            lsSql.Append("        FOESOCIAL_LOTES.STATUS AS STATUS,");
            lsSql.Append("        FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL AS I_EVENTO_ESOCIAL,");
            lsSql.Append("        FOESOCIAL_EVENTOS.GRUPO AS GRUPO,");
            lsSql.Append("        FOESOCIAL_LOTES.LOTE_EXCLUSAO AS LOTE_EXCLUSAO");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_LOTES AS FOESOCIAL_LOTES,");
            lsSql.Append("        BETHADBA.FOESOCIAL_EVENTOS AS FOESOCIAL_EVENTOS");
            lsSql.Append("  WHERE FOESOCIAL_LOTES.CODI_EMP = " + aiEmpresa.ToString());
            lsSql.Append("    AND FOESOCIAL_LOTES.I_LOTE =  " + aiCodigoLote.ToString());
            lsSql.Append("    AND FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL = FOESOCIAL_LOTES.I_EVENTO_ESOCIAL");
            lsSql.Append("  ORDER BY FOESOCIAL_LOTES.CODI_EMP, FOESOCIAL_EVENTOS.GRUPO, FOESOCIAL_EVENTOS.ORDEM, FOESOCIAL_EVENTOS.I_EVENTO_ESOCIAL, FOESOCIAL_LOTES.LOTE_EXCLUSAO DESC, FOESOCIAL_LOTES.I_LOTE");
            return lsSql.ToString();
        }
        /// <summary>
        /// Lists the other event rows of the same lot, excluding the given one. Rows awaiting
        /// adjustment come first, then rows not yet validated.
        /// </summary>
        public string getSQLBuscarDadosEventosMesmoLote(int aiCodigoEmpresa, int aiCodigoLote, int aiCodigoDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append("    SELECT I_DADOS_EVENTOS, ");
            lsSql.Append("          VALIDADO, ");
            lsSql.Append("          AGUARDANDO_AJUSTE ");
            lsSql.Append("     FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS");
            lsSql.Append("    WHERE CODI_EMP = " + aiCodigoEmpresa);
            lsSql.Append("      AND I_LOTE = " + aiCodigoLote);
            lsSql.Append("      AND I_DADOS_EVENTOS <> " + aiCodigoDadosEventos);
            lsSql.Append(" ORDER BY AGUARDANDO_AJUSTE DESC, VALIDADO ASC");
            return lsSql.ToString();
        }
        /// <summary>
        /// Finds event rows identical in company, eSocial code, event, source table, key and
        /// sending type that are awaiting adjustment and have reply 401. The given row's own code
        /// is not excluded, so it is returned too when it matches.
        /// </summary>
        public string getSQLSelectEventosRepetidosInvalidados(ESocialDadosEventos aeSocialDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append("SELECT I_DADOS_EVENTOS");
            lsSql.Append("  FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS");
            lsSql.Append(" WHERE CODI_EMP = " + aeSocialDadosEventos.codigoEmpresa);
            lsSql.Append("   AND CODIGO_ESOCIAL = '" + aeSocialDadosEventos.codigoESocial.Replace("'","''") + "'");
            lsSql.Append("   AND I_EVENTO_ESOCIAL = " + aeSocialDadosEventos.codigoEventoESocial);
            lsSql.Append("   AND TABELA_DADOS = '" + escaparAspas(aeSocialDadosEventos.tabelaDados) + "'");
            lsSql.Append("   AND CHAVE_TABELA_DADOS = '" + aeSocialDadosEventos.chaveTabelaDados.Replace("'", "''") + "'");
            lsSql.Append("   AND TIPO_ENVIO = " + aeSocialDadosEventos.tipoEnvio);
            lsSql.Append("   AND AGUARDANDO_AJUSTE = 1");
            lsSql.Append("   AND I_RESPOSTA = 401");

            return lsSql.ToString();
        }
        /// <summary>
        /// Classifies two event rows by which afastamento dates they send: 1 for both, 2 for start
        /// only, 3 for end only. A row with both flags 0 gives NULL. Because of DISTINCT, one
        /// returned row means both share the same kind, and two rows mean they differ.
        /// </summary>
        public string getSQLSelectVerificarMesmoTipoEnvioAfastamento(int aiCodigoEmpresa, int aiCodigoAfastamentoValidado, int aiCodigoAfastamentoInvalidado)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" SELECT DISTINCT (CASE ");
            lsSql.Append("        WHEN INICIO_AFASTAMENTO = 1 AND FIM_AFASTAMENTO = 1 THEN 1");
            lsSql.Append("        WHEN INICIO_AFASTAMENTO = 1 AND FIM_AFASTAMENTO = 0 THEN 2");
            lsSql.Append("        WHEN INICIO_AFASTAMENTO = 0 AND FIM_AFASTAMENTO = 1 THEN 3");
            lsSql.Append("      END CASE) AS TIPO_ENVIO_AFASTAMENTO");
            lsSql.Append("  FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS");
            lsSql.Append(" WHERE CODI_EMP = " + aiCodigoEmpresa);
            lsSql.Append("   AND I_DADOS_EVENTOS IN (" + aiCodigoAfastamentoValidado + ", " + aiCodigoAfastamentoInvalidado + ")");
            return lsSql.ToString();
        }
        /// <summary>
        /// Finds earlier event rows for the same record and competence that an exclusion should
        /// cover. Both keys must contain the text " AND vigencia = ", and their parts up to that
        /// point must be equal. Exclusion rows (TIPO_ENVIO 3) are skipped.
        /// </summary>
        public string getSQLSelectEventoTabelaExcluirCompetencia(ESocialDadosEventos aESocialDadosEventos)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" SELECT FOESOCIAL_DADOS_EVENTOS.I_DADOS_EVENTOS AS I_DADOS_EVENTOS");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_DADOS_EVENTOS AS FOESOCIAL_DADOS_EVENTOS,");
            // LOCATE returns where the marker starts in the key, or 0 when it is absent. For a key
            // "CODI_EMP = 1 AND vigencia = X" the position is 13, since the marker begins right
            // after the 12-character prefix.
            lsSql.Append("        LATERAL(SELECT LOCATE(FOESOCIAL_DADOS_EVENTOS.CHAVE_TABELA_DADOS, ' AND vigencia = ') AS POSICAO");
            lsSql.Append("                  FROM DSDBA.DUMMY) AS TCAMPO_VIGENCIA_EVENTO_EXCLUIR,");
            lsSql.Append("        LATERAL(SELECT LOCATE( '" + aESocialDadosEventos.chaveTabelaDados.Replace("'", "''") + "', ' AND vigencia = ') AS POSICAO");
            lsSql.Append("                  FROM DSDBA.DUMMY) AS TCAMPO_VIGENCIA_EVENTO_EXCLUSAO");
            lsSql.Append("  WHERE FOESOCIAL_DADOS_EVENTOS.CODI_EMP = " + aESocialDadosEventos.codigoEmpresa);
            lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.I_EVENTO_ESOCIAL = " + aESocialDadosEventos.codigoEventoESocial);
            lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.TABELA_DADOS = '" + escaparAspas(aESocialDadosEventos.tabelaDados) + "'");
            // SUBSTR from 1 to that position keeps the prefix plus the marker's leading space. In
            // the example above both sides compare "CODI_EMP = 1 ", so keys that differ only in
            // the validity value match.
            lsSql.Append("    AND SUBSTR(FOESOCIAL_DADOS_EVENTOS.CHAVE_TABELA_DADOS, 1, TCAMPO_VIGENCIA_EVENTO_EXCLUIR.POSICAO) = ");
            lsSql.Append("        SUBSTR('" + aESocialDadosEventos.chaveTabelaDados.Replace("'", "''") + "', 1, TCAMPO_VIGENCIA_EVENTO_EXCLUSAO.POSICAO)");
            lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.TIPO_ENVIO <> " + 3);
            // These two checks drop the rows whose key lacks the marker, where the position would
            // be 0.
            lsSql.Append("    AND TCAMPO_VIGENCIA_EVENTO_EXCLUSAO.POSICAO > 0");
            lsSql.Append("    AND TCAMPO_VIGENCIA_EVENTO_EXCLUIR.POSICAO > 0");
            lsSql.Append("    AND FOESOCIAL_DADOS_EVENTOS.COMPETENCIA_INICIO_VALIDADE = DATE('" + aESocialDadosEventos.competenciaInicioValidade.ToString("yyyy-MM-dd") + "')");
            return lsSql.ToString();
        }
        /// <summary>
        /// Opens a new sending attempt for a lot with SEQUENCIAL = MAX + 1 within company and lot,
        /// starting at 1. getSQLListaLotesEnvio then reads this newest row, and the update methods
        /// target it by the same SEQUENCIAL.
        /// </summary>
        public string getSQLInsertLotesEnvios(ESocialDadosLote aoDadosLotes)
        {
            StringBuilder lsSql = new StringBuilder();
            lsSql.Append(" INSERT INTO BETHADBA.FOESOCIAL_LOTES_ENVIOS (SEQUENCIAL, CODI_EMP, I_LOTE) VALUES (");
            lsSql.Append("( SELECT COALESCE( MAX( SUB.SEQUENCIAL ), 0 ) + 1 ");
            lsSql.Append("   FROM BETHADBA.FOESOCIAL_LOTES_ENVIOS SUB ");
            lsSql.Append("  WHERE SUB.CODI_EMP = " + aoDadosLotes.codigoEmpresa.ToString() + " AND SUB.I_LOTE = " + aoDadosLotes.codigoLote.ToString() + " ),");
            lsSql.Append(aoDadosLotes.codigoEmpresa.ToString() + ",");
            lsSql.Append(aoDadosLotes.codigoLote.ToString() + " )");
            return lsSql.ToString();
        }
        /// <summary>
        /// Queues 1010 events through a database routine. The list of event data rows travels as
        /// one escaped string literal, and its format is set by the routine.
        /// </summary>
        public string getSQLInserirFilaEventosGerar1010(int aiEmpresa, String asListaDadosEventos)
        {
            String lsSql = "";
            lsSql = "CALL DSDBA.PC_FO_INSERIR_FILA_EVENTOS_ESOCIAL_1010_AGENTE_COMUNICACAO( " + aiEmpresa.ToString() + ",'" + escaparAspas(asListaDadosEventos) + "')";
            return lsSql;
        }
        /// <summary>
        /// Doubles every single quote so the text can sit inside a SQL string literal, so O'Brien
        /// becomes O''Brien. Null is returned unchanged; when concatenated in C# it adds nothing,
        /// which leaves the surrounding quotes empty.
        /// </summary>
        private string escaparAspas(string asTexto)
        {
            return asTexto == null ? asTexto : asTexto.Replace("'", "''");
        }
    }
}
