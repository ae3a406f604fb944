/*
 * Builds a JSON summary of an assisted assessment for one company and one period. It turns the
 * competência text into its first day and opens a native ODBC executor on the handle that
 * ConfigureHandle stored. It then reads the company name and two CBS debit totals, which differ
 * only in the condition built from the "guia" argument. These go into a fixed JSON shape whose
 * other amounts are literal zeros. Any exception is caught and turned into a diagnostic JSON, so a
 * string comes back on both success and failure.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Apuracao
{
    internal sealed class ApuracaoService
    {
        /// <summary>
        /// Handed as is to ConexaoUtil.AbrirExecutorNativo on each call, so ConfigureHandle must
        /// run before GetApuracaoJson; until then it holds IntPtr.Zero.
        /// </summary>
        private IntPtr _hdbc;

        public void ConfigureHandle(IntPtr hdbc)
        {
            _hdbc = hdbc;
        }

        /// <summary>
        /// The result is either the summary or the diagnostic object; callers tell them apart by
        /// the "erroDiagnostico" key, because no exception escapes.
        /// </summary>
        public string GetApuracaoJson(int empresa, string competencia)
        {
            try
            {
                // A competencia that cannot be parsed fails here, before any query runs, and ends
                // up as diagnostic JSON.
                DateTime dataApuracao = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                NativeOdbcExecutor executor = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                string nomeEmpresa = EmpresaGrupoRepository.ObterNomeEmpresa(executor, empresa);
                decimal totalDebitosResultado = ObterTotalDebitosResultado(executor, empresa, dataApuracao);
                decimal totalDebitosSaldo = ObterTotalDebitosSaldoAtualizado(executor, empresa, dataApuracao);

                StringBuilder json = new StringBuilder();
                json.Append('{');
                json.Append("\"empresa\":{");
                json.Append("\"codigo\":\"").Append(FormatacaoUtil.FormatarCodigoEmpresa(empresa)).Append("\",");
                // The nome field repeats the formatted code as a prefix, for example "<code> -
                // <name>", and only this combined text is escaped.
                json.Append("\"nome\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCodigoEmpresa(empresa) + " - " + nomeEmpresa)).Append("\"},");
                json.Append("\"competencia\":\"").Append(FormatacaoUtil.EscaparJson(competencia)).Append("\",");
                json.Append("\"resultado\":{");
                json.Append("\"debitos\":{\"processados\":").Append(FormatacaoUtil.FormatarDecimal(totalDebitosResultado)).Append("},");
                // From here on every amount except saldo.registrosPosteriores.processados is a
                // fixed 0.00 literal.
                json.Append("\"creditosCbs\":{\"nessaApuracao\":0.00},");
                json.Append("\"pagamentos\":{\"contribuinte\":0.00,\"adquirente\":0.00}");
                json.Append("},");
                json.Append("\"saldo\":{\"registrosPosteriores\":{\"processados\":").Append(FormatacaoUtil.FormatarDecimal(totalDebitosSaldo)).Append(",\"pagContribuinte\":0.00,\"recAdquirente\":0.00}},");
                json.Append("\"creditos\":{\"basicos\":0.00,\"presumidos\":0.00,\"enviados\":0.00}");
                json.Append('}');
                return json.ToString();
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        private static decimal ObterTotalDebitosResultado(NativeOdbcExecutor executor, int empresa, DateTime dataApuracao)
        {
            return ObterTotalDebitosPorGuia(executor, empresa, dataApuracao, "resultado");
        }

        private static decimal ObterTotalDebitosSaldoAtualizado(NativeOdbcExecutor executor, int empresa, DateTime dataApuracao)
        {
            return ObterTotalDebitosPorGuia(executor, empresa, dataApuracao, "saldoAtualizado");
        }

        /// <summary>
        /// Sums VALOR_TOTAL of the CBS debit rows joined to their header on CODI_EMP and
        /// SEQUENCIAL. It takes every company whose centralizing company (computed for CURRENT
        /// DATE) equals that of the requested one, limited to the period date and the extra
        /// condition for guia. The two placeholders are filled in the order the arguments are
        /// added: empresa, then dataApuracao.
        /// </summary>
        private static decimal ObterTotalDebitosPorGuia(NativeOdbcExecutor executor, int empresa, DateTime dataApuracao, string guia)
        {
            NativeSqlCommand comando = new NativeSqlCommand
            {
                CommandModel = "SELECT SUM(C.VALOR_TOTAL) FROM BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS D JOIN BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS_CBS C ON C.CODI_EMP = D.CODI_EMP AND C.SEQUENCIAL = D.SEQUENCIAL WHERE DSDBA.FG_BUSCA_EMPRESA_CENTRALIZADORA(D.CODI_EMP, CURRENT DATE) = DSDBA.FG_BUSCA_EMPRESA_CENTRALIZADORA(?, CURRENT DATE) AND D.DATA_COMPETENCIA_PA = ? AND " + DebitosSql.CondicaoGuia(guia),
                TableName = "EFAPURACAO_ASSISTIDA_DEBITOS"
            };
            comando.AddArgumentsValue("empresa", empresa);
            comando.AddArgumentsValue("dataApuracao", dataApuracao);

            using (DataTable tabela = executor.GetDataTable(comando))
            {
                // SUM gives one NULL row when nothing matches; that case and an empty table both
                // give 0.
                if (tabela.Rows.Count == 0 || tabela.Rows[0].IsNull(0)) return 0m;
                return Convert.ToDecimal(tabela.Rows[0][0], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The field order is fixed and sqlErrorCode always comes last, empty when no ODBC error is
        /// found. Only the first inner exception is described, without its stack trace.
        /// </summary>
        private static string MontarJsonErroDiagnostico(Exception excecao)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('{');
            sb.Append("\"erroDiagnostico\":true,");
            sb.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(excecao.GetType().FullName)).Append("\",");
            sb.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(excecao.Message)).Append("\",");
            sb.Append("\"stackTrace\":\"").Append(FormatacaoUtil.EscaparJson(excecao.StackTrace)).Append("\",");
            Exception interna = excecao.InnerException;
            if (interna != null)
            {
                sb.Append("\"interna\":{");
                sb.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(interna.GetType().FullName)).Append("\",");
                sb.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(interna.Message)).Append("\"");
                sb.Append("},");
            }
            sb.Append("\"sqlErrorCode\":\"").Append(FormatacaoUtil.EscaparJson(ObterCodigoErroSql(excecao))).Append("\"");
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Checks the exception and its direct inner exception only. Each ODBC error becomes
        /// "native:message", joined by " | "; for example, two errors give "100:A | 200:B".
        /// </summary>
        private static string ObterCodigoErroSql(Exception excecao)
        {
            System.Data.Odbc.OdbcException odbc = excecao as System.Data.Odbc.OdbcException;
            if (odbc == null) odbc = excecao.InnerException as System.Data.Odbc.OdbcException;
            if (odbc == null || odbc.Errors == null || odbc.Errors.Count == 0) return string.Empty;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < odbc.Errors.Count; i++)
            {
                if (i > 0) sb.Append(" | ");
                sb.Append(odbc.Errors[i].NativeError).Append(':').Append(odbc.Errors[i].Message);
            }
            return sb.ToString();
        }
    }
}
