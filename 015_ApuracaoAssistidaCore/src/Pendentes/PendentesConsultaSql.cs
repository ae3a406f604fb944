/*
 * Builds the SQL text for the pending-items query, as a page of rows and as a capped row count. Up
 * to three event branches are chosen from the filters. Each branch wraps that event's own select
 * in a fixed projection, and the branches are joined with UNION ALL into the derived table U. U is
 * joined to GEEMPRE and, when an entry branch is present, filtered by the tax guide condition.
 * MontarPagina and MontarContagem both go through AnexarCorpo, so the count and the pages always
 * cover the same set of rows.
 */
using System;
using System.Text;

namespace ApuracaoAssistida.Core.Pendentes
{
    internal static class PendentesConsultaSql
    {
        /// <summary>
        /// These identifiers are compared with TipoEvento and passed to each event's select. The
        /// projections below repeat the same numbers as SQL literals, so a change here needs the
        /// matching literal changed as well.
        /// </summary>
        public const int IdEvento211150 = 211150;
        public const int IdEvento211130 = 211130;
        public const int IdEvento112110 = 112110;
        /// <summary>
        /// The count query stops reading at one row past this value. A total above it is therefore
        /// known to be over the limit without counting the remaining rows.
        /// </summary>
        public const long LimiteLinhas = 4000000L;

        /// <summary>
        /// Tax codes that CondicaoImpostoNoAcumulador puts into the accumulator condition: the
        /// first when imposto is IBS, the second for any other value.
        /// </summary>
        private const int CodigoImpostoIbs = 183;
        private const int CodigoImpostoCbs = 184;

        /// <summary>
        /// The three projections list the same columns in the same order with compatible types,
        /// which UNION ALL requires. Each one ends with "FROM (" and AnexarCorpo closes it after
        /// the event select. CODI_PDI_BRUTO wraps the code in brackets so that trailing spaces
        /// survive the Trim in the service; CodigoProdutoSemAparar removes the brackets afterwards.
        /// </summary>
        private const string Projecao211150 =
            "SELECT 211150 AS ID_EVENTO, 'E' AS TIPO_NOTA, X.CODI_EMP AS CODI_EMP, X.EMPRESA AS EMPRESA, " +
            "X.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, X.CODI_NOTA AS CODI_NOTA, " +
            "X.CODI_NOTA_PRINCIPAL AS CODI_NOTA_PRINCIPAL, X.CODI_FOR_CLI AS CODI_FOR_CLI, " +
            "X.FOR_CLI_NOME AS PARCEIRO, X.CFOP AS CFOP, X.DATA_EMISSAO AS DATA_EMISSAO, " +
            "X.DATA_ENTRADA AS DATA_NOTA, X.SEQUENCIAL_ITEM AS SEQUENCIAL_ITEM, " +
            "X.SEQUENCIAL_ESTOQUE AS SEQUENCIAL_ESTOQUE, X.CODI_PDI AS CODI_PDI, " +
            "'[' || X.CODI_PDI || ']' AS CODI_PDI_BRUTO, X.DESC_PDI AS PRODUTO, X.QUANTIDADE AS QUANTIDADE, " +
            "X.QUANTIDADE_NOTA AS QUANTIDADE_NOTA, X.UNIDADE AS UNIDADE, X.VALOR_IBS AS VALOR_IBS, " +
            "X.VALOR_CBS AS VALOR_CBS, X.VALOR_IBS_INTEGRAL AS VALOR_IBS_INTEGRAL, " +
            "X.VALOR_CBS_INTEGRAL AS VALOR_CBS_INTEGRAL, CAST(NULL AS DATE) AS VENCIMENTO, " +
            "CAST(NULL AS DATE) AS PAGAMENTO FROM (\n";

        private const string Projecao211130 =
            "SELECT 211130 AS ID_EVENTO, 'E' AS TIPO_NOTA, Z.CODI_EMP AS CODI_EMP, Z.EMPRESA AS EMPRESA, " +
            "Z.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, Z.CODI_NOTA AS CODI_NOTA, " +
            "Z.CODI_NOTA_PRINCIPAL AS CODI_NOTA_PRINCIPAL, Z.CODI_FOR_CLI AS CODI_FOR_CLI, " +
            "Z.FOR_CLI_NOME AS PARCEIRO, Z.CFOP AS CFOP, Z.DATA_EMISSAO AS DATA_EMISSAO, " +
            "Z.DATA_ENTRADA AS DATA_NOTA, Z.SEQUENCIAL_ITEM AS SEQUENCIAL_ITEM, " +
            "Z.SEQUENCIAL_ESTOQUE AS SEQUENCIAL_ESTOQUE, Z.CODI_PDI AS CODI_PDI, " +
            "'[' || Z.CODI_PDI || ']' AS CODI_PDI_BRUTO, Z.DESC_PDI AS PRODUTO, Z.QUANTIDADE AS QUANTIDADE, " +
            "Z.QUANTIDADE_NOTA AS QUANTIDADE_NOTA, Z.UNIDADE AS UNIDADE, Z.VALOR_IBS AS VALOR_IBS, " +
            "Z.VALOR_CBS AS VALOR_CBS, Z.VALOR_IBS_INTEGRAL AS VALOR_IBS_INTEGRAL, " +
            "Z.VALOR_CBS_INTEGRAL AS VALOR_CBS_INTEGRAL, CAST(NULL AS DATE) AS VENCIMENTO, " +
            "CAST(NULL AS DATE) AS PAGAMENTO FROM (\n";

        /// <summary>
        /// Rows of this branch carry no item data. Every item column is a typed NULL so the union
        /// still lines up, and CODI_NOTA also fills CODI_NOTA_PRINCIPAL. This is the only branch
        /// that fills VENCIMENTO and PAGAMENTO.
        /// </summary>
        private const string Projecao112110 =
            "SELECT 112110 AS ID_EVENTO, 'S' AS TIPO_NOTA, Y.CODI_EMP AS CODI_EMP, Y.EMPRESA AS EMPRESA, " +
            "Y.NUMERO_DOCUMENTO AS NUMERO_DOCUMENTO, Y.CODI_NOTA AS CODI_NOTA, " +
            "Y.CODI_NOTA AS CODI_NOTA_PRINCIPAL, Y.CODI_FOR_CLI AS CODI_FOR_CLI, " +
            "Y.CLIENTE AS PARCEIRO, CAST(NULL AS INTEGER) AS CFOP, Y.DATA_EMISSAO AS DATA_EMISSAO, " +
            "Y.DATA_SAIDA AS DATA_NOTA, CAST(NULL AS INTEGER) AS SEQUENCIAL_ITEM, " +
            "CAST(NULL AS INTEGER) AS SEQUENCIAL_ESTOQUE, CAST(NULL AS VARCHAR(14)) AS CODI_PDI, " +
            "CAST(NULL AS VARCHAR(16)) AS CODI_PDI_BRUTO, CAST(NULL AS VARCHAR(272)) AS PRODUTO, CAST(NULL AS DECIMAL(15,4)) AS QUANTIDADE, " +
            "CAST(NULL AS DECIMAL(15,4)) AS QUANTIDADE_NOTA, CAST(NULL AS VARCHAR(6)) AS UNIDADE, " +
            "CAST(NULL AS DECIMAL(15,2)) AS VALOR_IBS, CAST(NULL AS DECIMAL(15,2)) AS VALOR_CBS, " +
            "CAST(NULL AS DECIMAL(15,2)) AS VALOR_IBS_INTEGRAL, CAST(NULL AS DECIMAL(15,2)) AS VALOR_CBS_INTEGRAL, " +
            "Y.DATA_VENCIMENTO AS VENCIMENTO, Y.DATA_PAGAMENTO AS PAGAMENTO FROM (\n";

        /// <summary>
        /// TipoMovimento "S" excludes the entry branches, and TipoEvento 0 selects every event. For
        /// example, "T" with 0 includes this branch, while "T" with 211130 does not.
        /// </summary>
        public static bool Inclui211150(FiltrosPendentes filtros)
        {
            return filtros.TipoMovimento != "S" &&
                   (filtros.TipoEvento == 0 || filtros.TipoEvento == IdEvento211150);
        }

        public static bool Inclui211130(FiltrosPendentes filtros)
        {
            return filtros.TipoMovimento != "S" &&
                   (filtros.TipoEvento == 0 || filtros.TipoEvento == IdEvento211130);
        }

        public static bool Inclui112110(FiltrosPendentes filtros)
        {
            return filtros.TipoMovimento != "E" &&
                   (filtros.TipoEvento == 0 || filtros.TipoEvento == IdEvento112110);
        }

        /// <summary>
        /// False when the two filters contradict each other. For example, TipoMovimento "E" with
        /// TipoEvento 112110 leaves no branch, and AnexarCorpo would throw.
        /// </summary>
        public static bool TemRamos(FiltrosPendentes filtros)
        {
            return Inclui211150(filtros) || Inclui211130(filtros) || Inclui112110(filtros);
        }

        /// <summary>
        /// The start position is 1-based. For pagina 3 and tamanhoPagina 50, inicio = (3-1)*50+1 =
        /// 101, which yields TOP 50 START AT 101, that is rows 101 to 150. The ORDER BY gives every
        /// page the same row order.
        /// </summary>
        public static string MontarPagina(FiltrosPendentes filtros, string imposto, int pagina, int tamanhoPagina)
        {
            int inicio = (pagina - 1) * tamanhoPagina + 1;
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT TOP ").Append(tamanhoPagina).Append(" START AT ").Append(inicio)
                .Append(" U.*, EMP.CGCE_EMP AS INSCRICAO_EMP\n");
            AnexarCorpo(sql, filtros, imposto);
            sql.Append("\n ORDER BY U.CODI_EMP, EMP.CGCE_EMP, U.ID_EVENTO, U.NUMERO_DOCUMENTO, U.CODI_PDI, ")
                .Append("U.CODI_NOTA, U.SEQUENCIAL_ITEM, U.SEQUENCIAL_ESTOQUE");
            return sql.ToString();
        }

        /// <summary>
        /// The inner TOP caps the derived table at LimiteLinhas+1 rows. The count therefore returns
        /// the real total up to the limit, or exactly 4000001 when it is exceeded.
        /// </summary>
        public static string MontarContagem(FiltrosPendentes filtros, string imposto)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT COUNT(1) FROM (SELECT TOP ").Append(LimiteLinhas + 1L).Append(" 1 AS LINHA\n");
            AnexarCorpo(sql, filtros, imposto);
            sql.Append(") AS T");
            return sql.ToString();
        }

        /// <summary>
        /// Throws when no branch applies. Callers reach this only after the service has checked
        /// TemRamos.
        /// </summary>
        private static void AnexarCorpo(StringBuilder sql, FiltrosPendentes filtros, string imposto)
        {
            if (!TemRamos(filtros))
            {
                throw new InvalidOperationException("Nenhum evento selecionado pela combinacao de filtros.");
            }

            sql.Append("  FROM (\n");
            // primeiro makes sure UNION ALL goes only between branches and never before the first
            // one, whatever subset is included.
            bool primeiro = true;

            if (Inclui211150(filtros))
            {
                sql.Append(Projecao211150)
                   .Append(MontarSelectDoEvento(filtros.Dw211150, filtros, IdEvento211150, imposto))
                   .Append("\n) AS X");
                primeiro = false;
            }

            if (Inclui211130(filtros))
            {
                if (!primeiro)
                {
                    sql.Append("\n UNION ALL\n");
                }
                sql.Append(Projecao211130)
                   .Append(MontarSelectDoEvento(filtros.Dw211130, filtros, IdEvento211130, imposto))
                   .Append("\n) AS Z");
                primeiro = false;
            }

            if (Inclui112110(filtros))
            {
                if (!primeiro)
                {
                    sql.Append("\n UNION ALL\n");
                }
                sql.Append(Projecao112110)
                   .Append(MontarSelectDoEvento(filtros.Dw112110, filtros, IdEvento112110, imposto))
                   .Append("\n) AS Y");
            }

            // Closes the union and joins the company table, which adds the INSCRICAO_EMP column
            // and drops rows whose CODI_EMP has no company.
            sql.Append("\n  ) AS U\n");
            sql.Append("  INNER JOIN BETHADBA.GEEMPRE AS EMP ON EMP.CODI_EMP = U.CODI_EMP");
            // The guide condition is added only when an entry branch exists. Within it, NOT IN
            // lets 112110 rows through unchanged.
            if (Inclui211150(filtros) || Inclui211130(filtros))
            {
                sql.Append("\n WHERE ").Append(CondicaoGuiaImposto(imposto));
            }
        }

        /// <summary>
        /// Passes the accumulator tax condition to dw.SqlComCondicao. The result then goes,
        /// together with the values dw.PreencherValores yields for these filters and this event, to
        /// ConsultaNomeada.Substituir.
        /// </summary>
        private static string MontarSelectDoEvento(DwSelect dw, FiltrosPendentes filtros, int idEvento, string imposto)
        {
            string comCondicao = dw.SqlComCondicao(CondicaoImpostoNoAcumulador(imposto));
            string sql = ConsultaNomeada.Substituir(comCondicao, dw.PreencherValores(filtros, idEvento));
            return sql;
        }

        /// <summary>
        /// Any imposto other than "IBS" (compared case-insensitively), including null, selects the
        /// CBS columns. An entry row is kept when the product vigência found by
        /// D_BUSCA_VIGENCIA_PRODUTO for the note date has the send flag 'S' and its event id equals
        /// the row's. A NULL event id is accepted only for 211150. For example, with ID_EVENTO_IBS
        /// NULL, 211150 rows pass and 211130 rows are dropped.
        /// </summary>
        private static string CondicaoGuiaImposto(string imposto)
        {
            string guia = string.Equals(imposto, "IBS", StringComparison.OrdinalIgnoreCase) ? "IBS" : "CBS";
            return "(U.ID_EVENTO NOT IN (211150, 211130) OR EXISTS (SELECT 1 " +
                "FROM BETHADBA.EFPRODUTOS_VIGENCIA AS PV " +
                "WHERE PV.CODI_EMP = U.CODI_EMP " +
                "AND PV.CODI_PDI = U.CODI_PDI " +
                "AND PV.VIGENCIA_PDI = DSDBA.D_BUSCA_VIGENCIA_PRODUTO(U.CODI_EMP, U.CODI_PDI, U.DATA_NOTA) " +
                "AND PV.ENVIAR_EVENTO_" + guia + " = 'S' " +
                "AND (PV.ID_EVENTO_" + guia + " = U.ID_EVENTO OR (U.ID_EVENTO = 211150 " +
                "AND PV.ID_EVENTO_" + guia + " IS NULL))))";
        }

        /// <summary>
        /// The condition refers to AV.CODI_EMP, AV.CODI_ACU and AV.VIGENCIA_ACU, so the event
        /// select it is placed into must define the alias AV.
        /// </summary>
        private static string CondicaoImpostoNoAcumulador(string imposto)
        {
            int codigoImposto = string.Equals(imposto, "IBS", StringComparison.OrdinalIgnoreCase)
                ? CodigoImpostoIbs
                : CodigoImpostoCbs;
            return "EXISTS (SELECT 1 FROM BETHADBA.EFACUMULADOR_VIGENCIA_IMPOSTOS AS AVI " +
                "WHERE AVI.CODI_EMP = AV.CODI_EMP " +
                "AND AVI.CODI_ACU = AV.CODI_ACU " +
                "AND AVI.VIGENCIA_ACU = AV.VIGENCIA_ACU " +
                "AND AVI.CODI_IMP = " + codigoImposto.ToString() + ")";
        }
    }
}
