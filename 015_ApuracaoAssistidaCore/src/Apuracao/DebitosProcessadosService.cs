/*
 * Builds one JSON page of CBS debit documents for a company group and competence, narrowed by the
 * caller's filters. GetDebitosPaginaJson opens a native ODBC executor on the configured handle and
 * turns the group's company codes into an SQL IN list. It then collects the group's companies, the
 * distinct client names, a total count and the requested page of rows. The count and the page
 * query share one WHERE clause from MontarClausulaFiltroDocumentos, so both see the same
 * conditions and the same parameter order. ConfigureHandle must run first, and a failure is
 * returned as a diagnostic JSON object rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Apuracao
{
    internal sealed class DebitosProcessadosService
    {
        /// <summary>
        /// Rows per page; the page query asks for one row more than this to learn whether a further
        /// page exists.
        /// </summary>
        private const int TAMANHO_PAGINA = 10;

        /// <summary>
        /// ODBC connection handle supplied by the caller; it stays IntPtr.Zero until
        /// ConfigureHandle runs, and each request opens a new executor over it.
        /// </summary>
        private IntPtr _hdbc;

        /// <summary>
        /// Must be called before GetDebitosPaginaJson; the handle is only stored here, never opened
        /// or closed.
        /// </summary>
        public void ConfigureHandle(IntPtr hdbc) => _hdbc = hdbc;

        /// <summary>
        /// Returns a JSON object with pagina, totalPaginas, totalDocumentos, temProximaPagina,
        /// empresas, clientesDisponiveis and documentos. competencia is turned by
        /// FormatacaoUtil.ObterPrimeiroDiaCompetencia into the date matched against
        /// DATA_COMPETENCIA_PA. The cliente, escriturado, situacao and documento filters and the
        /// two emission dates add no condition when null or empty. pagina is 1-based and is echoed
        /// back unchanged.
        /// </summary>
        public string GetDebitosPaginaJson(
            int empresa,
            string competencia,
            int pagina,
            string emissaoInicio,
            string emissaoFim,
            string empresaFiltro,
            string cliente,
            string escriturado,
            string situacao,
            string documento,
            string origemFiltro)
        {
            try
            {
                DateTime dataApuracao = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);

                var conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);
                // The group's codes become an IN list that every query below reuses as literal SQL
                // text.
                string listaCodigosGrupo = MontarListaCodigosEmpresa(EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa));

                // These builders write only comma-separated JSON elements; the enclosing brackets
                // are added when the response is assembled.
                var companiesDestino = new StringBuilder();
                EmpresaGrupoRepository.MontarEmpresasDoGrupo(conexao, empresa, companiesDestino);

                var clientesDestino = new StringBuilder();
                // The client list ignores the page filters, so it offers every client of the
                // competence across the group.
                MontarClientesDistintos(conexao, listaCodigosGrupo, dataApuracao, clientesDestino);

                int totalDocumentos = ContarDocumentos(conexao, listaCodigosGrupo, dataApuracao, emissaoInicio, emissaoFim, empresaFiltro, cliente, escriturado, situacao, documento, origemFiltro);
                // Zero documents still reports one page; otherwise 25 documents at 10 per page
                // give ceil(2.5) = 3 pages.
                int totalPaginas = totalDocumentos == 0 ? 1 : (int)Math.Ceiling(totalDocumentos / (double)TAMANHO_PAGINA);

                var sbDocumentos = new StringBuilder();
                // temProximaPagina comes from the page query itself, not from totalPaginas.
                bool temProximaPagina = MontarDocumentosPagina(conexao, listaCodigosGrupo, dataApuracao, pagina, emissaoInicio, emissaoFim, empresaFiltro, cliente, escriturado, situacao, documento, origemFiltro, sbDocumentos);

                var sbSaida = new StringBuilder();
                sbSaida.Append('{');
                sbSaida.Append("\"pagina\":").Append(pagina).Append(',');
                sbSaida.Append("\"totalPaginas\":").Append(totalPaginas).Append(',');
                sbSaida.Append("\"totalDocumentos\":").Append(totalDocumentos).Append(',');
                sbSaida.Append("\"temProximaPagina\":").Append(temProximaPagina ? "true" : "false").Append(',');
                sbSaida.Append("\"empresas\":[").Append(companiesDestino).Append("],");
                sbSaida.Append("\"clientesDisponiveis\":[").Append(clientesDestino).Append("],");
                sbSaida.Append("\"documentos\":[").Append(sbDocumentos).Append(']');
                sbSaida.Append('}');
                return sbSaida.ToString();
            }
            catch (Exception ex)
            {
                // Any exception ends here, including a malformed date filter rejected by
                // ParseDataIso. It is answered as JSON with erroDiagnostico set, so callers must
                // check that flag instead of catching.
                return MontarJsonErroDiagnostico(ex);
            }
        }

        /// <summary>
        /// Lists the group's distinct client names for the competence, sorted, as JSON strings. It
        /// uses the same best-note join as the filters, so the names are the values the cliente
        /// filter compares against. Blank names are skipped after trimming, and a comma is written
        /// only between kept names, so a skipped first row leaves no leading comma.
        /// </summary>
        private static void MontarClientesDistintos(
            NativeOdbcExecutor conexao,
            string listaCodigosGrupo,
            DateTime dataApuracao,
            StringBuilder destino)
        {
            var manager = new NativeSqlCommand
            {
                CommandModel = "SELECT DISTINCT COALESCE(NB.NOME, '') AS CLIENTE " +
                               "FROM BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS D " +
                               EscrituracaoSql.JoinMelhorNota(listaCodigosGrupo, dataApuracao) +
                               "WHERE D.CODI_EMP IN " + listaCodigosGrupo + " AND D.DATA_COMPETENCIA_PA = ? " +
                               "ORDER BY CLIENTE",
                TableName = "EFAPURACAO_ASSISTIDA_DEBITOS"
            };
            // The competence date is the only ? in this query.
            manager.AddArgumentsValue("dataApuracao", dataApuracao);

            using (DataTable dataTable = conexao.GetDataTable(manager))
            {
                bool primeiro = true;
                foreach (DataRow row in dataTable.Rows)
                {
                    string cli = row.IsNull(0) ? string.Empty : Convert.ToString(row[0]).Trim();
                    if (cli.Length == 0) continue;

                    if (!primeiro) destino.Append(',');
                    primeiro = false;
                    destino.Append('"').Append(FormatacaoUtil.EscaparJson(cli)).Append('"');
                }
            }
        }

        /// <summary>
        /// Returns the WHERE body without the WHERE keyword and appends one value to parametros per
        /// ?, in placeholder order, because binding is positional. The group, competence and origin
        /// conditions are always present; each other filter adds its condition only when given. The
        /// clause uses aliases D, C, NB and E, so the caller's FROM must join whatever the active
        /// filters need.
        /// </summary>
        private static string MontarClausulaFiltroDocumentos(
            string listaCodigosGrupo,
            DateTime dataApuracao,
            string emissaoInicio,
            string emissaoFim,
            string empresaFiltro,
            string cliente,
            string escriturado,
            string situacao,
            string documento,
            string origemFiltro,
            List<Tuple<string, object>> parametros)
        {
            var filtro = new StringBuilder();
            filtro.Append("D.CODI_EMP IN ").Append(listaCodigosGrupo).Append(' ');
            filtro.Append("AND D.DATA_COMPETENCIA_PA = ? ");
            // The origin condition comes from DebitosSql.CondicaoGuia as text, so nothing is added
            // to parametros for it.
            filtro.Append("AND ").Append(DebitosSql.CondicaoGuia(origemFiltro)).Append(' ');
            
            parametros.Add(Tuple.Create<string, object>("dataApuracao", dataApuracao));

            if (!string.IsNullOrEmpty(emissaoInicio))
            {
                filtro.Append("AND D.DATA_EMISSAO >= ? ");
                parametros.Add(Tuple.Create<string, object>("emissaoInicio", ParseDataIso(emissaoInicio)));
            }

            if (!string.IsNullOrEmpty(emissaoFim))
            {
                filtro.Append("AND D.DATA_EMISSAO < ? ");
                // The end date is exclusive of the following day: an end day D becomes
                // DATA_EMISSAO < D + 1 day, so emissions at any time on D still match.
                parametros.Add(Tuple.Create<string, object>("emissaoFim", ParseDataIso(emissaoFim).AddDays(1)));
            }

            // Only a positive extracted code filters; this condition uses alias E, which exists
            // only when the caller joins GEEMPRE.
            int empresaCodigoFiltro = FormatacaoUtil.ExtrairCodigoEmpresa(empresaFiltro);
            if (empresaCodigoFiltro > 0)
            {
                filtro.Append("AND E.CODI_EMP = ? ");
                parametros.Add(Tuple.Create<string, object>("empresaFiltro", empresaCodigoFiltro));
            }

            if (!string.IsNullOrEmpty(cliente))
            {
                filtro.Append("AND ").Append("COALESCE(NB.NOME, '')").Append(" = ? ");
                parametros.Add(Tuple.Create<string, object>("cliente", cliente));
            }

            if (!string.IsNullOrEmpty(escriturado))
            {
                filtro.Append("AND ").Append("CASE WHEN NB.XSEQ IS NULL THEN 'N' ELSE 'S' END").Append(" = ? ");
                // 'Sim' maps to 'S'; any other non-empty value, 'Não' included, maps to 'N'.
                parametros.Add(Tuple.Create<string, object>("escriturado", escriturado == "Sim" ? "S" : "N"));
            }

            if (!string.IsNullOrEmpty(situacao))
            {
                // Both sides go through UPPER, so 'extinto total' matches 'Extinto total'; this
                // CASE text must stay identical to the one selected in MontarDocumentosPagina.
                filtro.Append("AND UPPER(").Append("CASE WHEN C.VALOR_SALDO_DEVEDOR = 0 THEN 'Extinto total' WHEN COALESCE(C.VALOR_EXTINTO, 0) > 0 AND C.VALOR_SALDO_DEVEDOR > 0 THEN 'Extinto parcial' ELSE 'Não extinto' END").Append(") = UPPER(?) ");
                parametros.Add(Tuple.Create<string, object>("situacao", situacao));
            }

            if (!string.IsNullOrEmpty(documento))
            {
                // The document expression is compared as VARCHAR(15) text, so documento must be
                // exactly the text that cast produces.
                filtro.Append("AND CAST(").Append(EscrituracaoSql.ExpressaoDocumento("D")).Append(" AS VARCHAR(15)) = ? ");
                parametros.Add(Tuple.Create<string, object>("documento", documento));
            }

            return filtro.ToString();
        }

        /// <summary>
        /// Passes values to the command in list order, which is the order of the ? in the SQL.
        /// </summary>
        private static void AplicarParametros(NativeSqlCommand manager, List<Tuple<string, object>> parametros)
        {
            foreach (Tuple<string, object> p in parametros)
            {
                manager.AddArgumentsValue(p.Item1, p.Item2);
            }
        }

        /// <summary>
        /// Turns codes into an SQL list, e.g. {3, 7} gives (3,7); an empty array gives (-1), so the
        /// IN clause stays syntactically valid.
        /// </summary>
        private static string MontarListaCodigosEmpresa(int[] codigos)
        {
            if (codigos.Length == 0) return "(-1)";

            var sb = new StringBuilder();
            sb.Append('(');
            for (int i = 0; i < codigos.Length; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(codigos[i]);
            }
            sb.Append(')');
            return sb.ToString();
        }

        /// <summary>
        /// Joins the company table on the note's company when a note exists and on the debit's own
        /// company otherwise, providing alias E for the empresa filter and the page's company
        /// columns.
        /// </summary>
        private static string MontarJoinEmpresaEscriturada(string listaCodigosGrupo, DateTime dataApuracao)
        {
            return EscrituracaoSql.JoinMelhorNota(listaCodigosGrupo, dataApuracao) +
                   "JOIN BETHADBA.GEEMPRE E ON E.CODI_EMP = COALESCE(NB.NEMP, D.CODI_EMP) ";
        }

        /// <summary>
        /// True when any filter reads the note alias NB, which the count query must then join.
        /// </summary>
        private static bool FiltroUsaNotas(string empresaFiltro, string cliente, string escriturado)
        {
            return FormatacaoUtil.ExtrairCodigoEmpresa(empresaFiltro) > 0 ||
                   !string.IsNullOrEmpty(cliente) ||
                   !string.IsNullOrEmpty(escriturado);
        }

        /// <summary>
        /// Counts documents under the same filter as the page, adding joins only as the filters
        /// need them. The empresa filter needs E, so the note join plus GEEMPRE is added. The
        /// cliente and escriturado filters need only the note join; otherwise the count runs on
        /// debits and CBS values alone. No rows or a NULL count gives 0.
        /// </summary>
        private static int ContarDocumentos(NativeOdbcExecutor conexao, string listaCodigosGrupo, DateTime dataApuracao, string emissaoInicio, string emissaoFim, string empresaFiltro, string cliente, string escriturado, string situacao, string documento, string origemFiltro)
        {
            var parametros = new List<Tuple<string, object>>();
            string filtro = MontarClausulaFiltroDocumentos(listaCodigosGrupo, dataApuracao, emissaoInicio, emissaoFim, empresaFiltro, cliente, escriturado, situacao, documento, origemFiltro, parametros);

            var sbCount = new StringBuilder();
            sbCount.Append("SELECT COUNT(*) FROM ").Append("BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS D JOIN BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS_CBS C ON C.CODI_EMP = D.CODI_EMP AND C.SEQUENCIAL = D.SEQUENCIAL").Append(' ');
            if (FormatacaoUtil.ExtrairCodigoEmpresa(empresaFiltro) > 0)
            {
                sbCount.Append(MontarJoinEmpresaEscriturada(listaCodigosGrupo, dataApuracao));
            }
            else if (FiltroUsaNotas(empresaFiltro, cliente, escriturado))
            {
                sbCount.Append(EscrituracaoSql.JoinMelhorNota(listaCodigosGrupo, dataApuracao));
            }
            sbCount.Append("WHERE ").Append(filtro);

            var manager = new NativeSqlCommand
            {
                CommandModel = sbCount.ToString(),
                TableName = "EFAPURACAO_ASSISTIDA_DEBITOS"
            };
            AplicarParametros(manager, parametros);

            using (DataTable dataTable = conexao.GetDataTable(manager))
            {
                if (dataTable.Rows.Count == 0 || dataTable.Rows[0].IsNull(0)) return 0;
                return Convert.ToInt32(dataTable.Rows[0][0], CultureInfo.InvariantCulture);
            }
        }

        private static bool MontarDocumentosPagina(NativeOdbcExecutor conexao, string listaCodigosGrupo, DateTime dataApuracao, int pagina, string emissaoInicio, string emissaoFim, string empresaFiltro, string cliente, string escriturado, string situacao, string documento, string origemFiltro, StringBuilder destino)
        {
            // Page 3 starts at row (3 - 1) * 10 + 1 = 21; TOP 11 START AT 21 fetches rows 21 to
            // 31, and the 11th row only signals a next page.
            int firstRow = (pagina - 1) * TAMANHO_PAGINA + 1;
            var parametros = new List<Tuple<string, object>>();
            string filtro = MontarClausulaFiltroDocumentos(listaCodigosGrupo, dataApuracao, emissaoInicio, emissaoFim, empresaFiltro, cliente, escriturado, situacao, documento, origemFiltro, parametros);

            var sb = new StringBuilder();
            sb.Append("SELECT TOP ").Append(TAMANHO_PAGINA + 1).Append(" START AT ").Append(firstRow).Append(' ');
            // The column order here fixes the indexes read below, from 0 = company code to 11 =
            // company name; change both together.
            sb.Append("E.CODI_EMP, D.DATA_EMISSAO, D.CODIGO_MODELO_FISCAL, ").Append(EscrituracaoSql.ExpressaoDocumento("D")).Append(", D.CHAVE, ");
            sb.Append("COALESCE(NB.NOME, '')").Append(", ").Append("CASE WHEN NB.XSEQ IS NULL THEN 'N' ELSE 'S' END").Append(", ").Append("CASE WHEN C.VALOR_SALDO_DEVEDOR = 0 THEN 'Extinto total' WHEN COALESCE(C.VALOR_EXTINTO, 0) > 0 AND C.VALOR_SALDO_DEVEDOR > 0 THEN 'Extinto parcial' ELSE 'Não extinto' END").Append(", ");
            sb.Append("C.VALOR_TOTAL, C.VALOR_EXTINTO, C.VALOR_SALDO_DEVEDOR, E.RAZAO_EMP ");
            sb.Append("FROM ").Append("BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS D JOIN BETHADBA.EFAPURACAO_ASSISTIDA_DEBITOS_CBS C ON C.CODI_EMP = D.CODI_EMP AND C.SEQUENCIAL = D.SEQUENCIAL").Append(' ');
            // The page always joins E, because the company code and name are selected from it.
            sb.Append(MontarJoinEmpresaEscriturada(listaCodigosGrupo, dataApuracao));
            sb.Append("WHERE ").Append(filtro);
            // Paging by START AT relies on this order by emission date and key.
            sb.Append("ORDER BY D.DATA_EMISSAO, D.CHAVE");

            var manager = new NativeSqlCommand
            {
                CommandModel = sb.ToString(),
                TableName = "EFAPURACAO_ASSISTIDA_DEBITOS"
            };
            AplicarParametros(manager, parametros);

            using (DataTable dataTable = conexao.GetDataTable(manager))
            {
                int qtdLinhasRetornadas = 0;
                bool temProximaPagina = false;
                bool primeiro = true;

                foreach (DataRow row in dataTable.Rows)
                {
                    qtdLinhasRetornadas++;
                    // The extra row beyond TAMANHO_PAGINA is never written; it only sets
                    // temProximaPagina.
                    if (qtdLinhasRetornadas > TAMANHO_PAGINA)
                    {
                        temProximaPagina = true;
                        break;
                    }

                    if (!primeiro) destino.Append(',');
                    primeiro = false;

                    int empresaCodigo = Convert.ToInt32(row[0], CultureInfo.InvariantCulture);
                    DateTime emissao = Convert.ToDateTime(row[1], CultureInfo.InvariantCulture);
                    string modelo = Convert.ToString(row[2]).Trim();
                    // A NULL document number becomes an empty string; otherwise the decimal is
                    // written in invariant culture.
                    string numero = row.IsNull(3) ? string.Empty : Convert.ToDecimal(row[3], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    string chave = Convert.ToString(row[4]).Trim();
                    string clienteLinha = row.IsNull(5) ? string.Empty : Convert.ToString(row[5]).Trim();
                    // The 'S'/'N' flag is shown as 'Sim' or 'Não'.
                    string escrituradoFormatado = Convert.ToString(row[6]).Trim() == "S" ? "Sim" : "Não";
                    string situacaoFormatada = Convert.ToString(row[7]).Trim();
                    decimal debito = Convert.ToDecimal(row[8], CultureInfo.InvariantCulture);
                    // A NULL extinct amount counts as 0.
                    decimal extinto = row.IsNull(9) ? 0m : Convert.ToDecimal(row[9], CultureInfo.InvariantCulture);
                    decimal saldo = Convert.ToDecimal(row[10], CultureInfo.InvariantCulture);
                    string empresaRazao = row.IsNull(11) ? string.Empty : Convert.ToString(row[11]).Trim();

                    destino.Append('{');
                    destino.Append("\"chave\":\"").Append(FormatacaoUtil.EscaparJson(chave)).Append("\",");
                    destino.Append("\"empresaCodigo\":\"").Append(FormatacaoUtil.FormatarCodigoEmpresa(empresaCodigo)).Append("\",");
                    destino.Append("\"empresa\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCodigoEmpresa(empresaCodigo) + " - " + empresaRazao)).Append("\",");
                    destino.Append("\"emissao\":\"").Append(emissao.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)).Append("\",");
                    destino.Append("\"modelo\":\"").Append(FormatacaoUtil.EscaparJson(modelo)).Append("\",");
                    destino.Append("\"documento\":\"").Append(numero).Append("\",");
                    destino.Append("\"cliente\":\"").Append(FormatacaoUtil.EscaparJson(clienteLinha)).Append("\",");
                    destino.Append("\"escriturado\":\"").Append(escrituradoFormatado).Append("\",");
                    destino.Append("\"situacao\":\"").Append(FormatacaoUtil.EscaparJson(situacaoFormatada)).Append("\",");
                    // Amounts go out as bare JSON numbers through FormatarDecimal; the other
                    // fields are quoted strings.
                    destino.Append("\"debitoCBS\":").Append(FormatacaoUtil.FormatarDecimal(debito)).Append(',');
                    destino.Append("\"cbsExtinto\":").Append(FormatacaoUtil.FormatarDecimal(extinto)).Append(',');
                    destino.Append("\"saldoPagar\":").Append(FormatacaoUtil.FormatarDecimal(saldo));
                    destino.Append('}');
                }

                return temProximaPagina;
            }
        }

        /// <summary>
        /// Accepts only the exact yyyy-MM-dd form; anything else throws FormatException, which
        /// GetDebitosPaginaJson turns into diagnostic JSON.
        /// </summary>
        private static DateTime ParseDataIso(string dataIso)
        {
            return DateTime.ParseExact(dataIso, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Describes the exception as JSON: type, message, stack trace, one level of inner
        /// exception when present, and the ODBC error list. Every text goes through EscaparJson.
        /// The interna object carries its own trailing comma, so sqlErrorCode can always follow.
        /// </summary>
        private static string MontarJsonErroDiagnostico(Exception excecao)
        {
            var sb = new StringBuilder();
            sb.Append('{');
            sb.Append("\"erroDiagnostico\":true,");
            sb.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(excecao.GetType().FullName)).Append("\",");
            sb.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(excecao.Message)).Append("\",");
            sb.Append("\"stackTrace\":\"").Append(FormatacaoUtil.EscaparJson(excecao.StackTrace)).Append("\",");

            Exception inner = excecao.InnerException;
            if (inner != null)
            {
                sb.Append("\"interna\":{");
                sb.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(inner.GetType().FullName)).Append("\",");
                sb.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(inner.Message)).Append('"');
                sb.Append("},");
            }

            sb.Append("\"sqlErrorCode\":\"").Append(FormatacaoUtil.EscaparJson(ObterCodigoErroSql(excecao))).Append('"');
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Looks for an OdbcException on the exception itself or its direct inner exception and
        /// joins each error as native code and message, e.g. two errors give a:msgA | b:msgB. If
        /// none is found it returns an empty string.
        /// </summary>
        private static string ObterCodigoErroSql(Exception excecao)
        {
            var odbcEx = excecao as System.Data.Odbc.OdbcException ?? excecao.InnerException as System.Data.Odbc.OdbcException;
            if (odbcEx == null || odbcEx.Errors == null || odbcEx.Errors.Count == 0) return string.Empty;

            var sb = new StringBuilder();
            for (int i = 0; i < odbcEx.Errors.Count; i++)
            {
                if (i > 0) sb.Append(" | ");
                sb.Append(odbcEx.Errors[i].NativeError).Append(':').Append(odbcEx.Errors[i].Message);
            }
            return sb.ToString();
        }
    }
}
