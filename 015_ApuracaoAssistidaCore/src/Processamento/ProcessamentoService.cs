/*
 * Builds the JSON strings that the assisted-assessment processing panel reads. It covers counters
 * and paged listings of sent events, the list of communication requests with their error messages,
 * and the return messages of a single event. Most public Get methods turn the competence into an
 * inclusive date range, open an executor from the stored ODBC handle, run SQL limited to an
 * inlined IN list of the group's company codes, and serialize the rows by hand with StringBuilder
 * and FormatacaoUtil.EscaparJson. The counters and the page filter group the situation codes the
 * same way. Four of the Get methods catch any failure and return a diagnostic JSON object instead
 * of throwing.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Text;
using ApuracaoAssistida.Core.Processamento;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Processamento
{
    /// <summary>
    /// Serviços de painel do frame de processamento da apuração assistida.
    /// </summary>
    internal sealed class ProcessamentoService
    {
        /// <summary>
        /// Number of rows per page in the adjustments listing. MontarAjustesPagina asks the
        /// database for one row more than this to learn whether another page exists.
        /// </summary>
        private const int TamanhoPaginaAjustes = 50;

        /// <summary>
        /// Event ids written as literal text into the IN clause of both the counter query and the
        /// page query, so counts and listed rows cover the same events. Because it is literal SQL
        /// text, it adds no ? marker and no parameter.
        /// </summary>
        private const string ConstanteEventosIds =
            "(110001, 112110, 112120, 112130, 112140, 112150, 211120, 211124, 211130, 211150)";

        /// <summary>
        /// ODBC connection handle stored by ConfigureHandle and passed to
        /// ConexaoUtil.AbrirExecutorNativo by each Get method. It holds IntPtr.Zero until
        /// ConfigureHandle runs.
        /// </summary>
        private IntPtr _hdbc;

        /// <summary>
        /// Only stores the handle and opens nothing. Calling it again replaces the handle used by
        /// every later Get call.
        /// </summary>
        public void ConfigureHandle(IntPtr hdbc)
        {
            _hdbc = hdbc;
        }

        /// <summary>
        /// Returns the three situation counters for the competence plus the group's company list,
        /// shaped like {"rejeitados":2,"emProcessamento":5,"processados":10,"empresas":[...]}. Any
        /// exception, including one raised while parsing competencia, comes back as the diagnostic
        /// JSON instead.
        /// </summary>
        public string GetAjustesContadoresJson(
            int empresa,
            string competencia,
            string empresaFiltro)
        {
            try
            {
                // Both queries compare with BETWEEN, so the first and last day of the competence
                // are both included.
                DateTime competenciaInicio = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                DateTime competenciaFim = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
                NativeOdbcExecutor conexao =
                    ConexaoUtil.AbrirExecutorNativo(_hdbc);

                int rejeitados, emProcessamento, processados;
                ObterContadoresAjustes(
                    conexao, empresa, competenciaInicio, competenciaFim, empresaFiltro,
                    out rejeitados, out emProcessamento, out processados);

                StringBuilder grupo = new StringBuilder();
                // Whatever MontarEmpresasDoGrupo writes into the builder is appended unchanged
                // between the brackets of "empresas", so that text becomes the array body.
                EmpresaGrupoRepository.MontarEmpresasDoGrupo(conexao, empresa, grupo);

                StringBuilder json = new StringBuilder();
                json.Append('{');
                json.Append("\"rejeitados\":").Append(rejeitados).Append(',');
                json.Append("\"emProcessamento\":").Append(emProcessamento).Append(',');
                json.Append("\"processados\":").Append(processados).Append(',');
                json.Append("\"empresas\":[").Append(grupo).Append(']');
                json.Append('}');

                return json.ToString();
            }
            catch (Exception excecao)
            {
                // Returning JSON here means the panel always receives a string, even when the
                // database call or the date parsing fails.
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Returns one page of events for a situation tab. situacao must be exactly "rejeitados",
        /// "processados" or "emProcessamento". Any other value makes ObterFiltroSituacao throw
        /// ArgumentException, which the catch turns into diagnostic JSON. pagina is counted from 1.
        /// </summary>
        public string GetAjustesPaginaJson(
            int empresa,
            string competencia,
            string situacao,
            int pagina,
            string empresaFiltro)
        {
            try
            {
                DateTime competenciaInicio = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                DateTime competenciaFim = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
                NativeOdbcExecutor conexao =
                    ConexaoUtil.AbrirExecutorNativo(_hdbc);

                StringBuilder linhas = new StringBuilder();
                // Page rows are written into linhas as comma-separated objects. The return value
                // says whether a row beyond this page was found.
                bool temProxima = MontarAjustesPagina(
                    conexao, empresa, competenciaInicio, competenciaFim, situacao, pagina,
                    empresaFiltro, TamanhoPaginaAjustes, linhas);

                StringBuilder json = new StringBuilder();
                json.Append('{');
                // situacao is echoed back escaped so the caller can match the page to its tab.
                json.Append("\"situacao\":\"").Append(FormatacaoUtil.EscaparJson(situacao)).Append("\",");
                json.Append("\"pagina\":").Append(pagina).Append(',');
                json.Append("\"temProximaPagina\":").Append(temProxima ? "true" : "false").Append(',');
                json.Append("\"linhas\":[").Append(linhas).Append(']');
                json.Append('}');

                return json.ToString();
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Returns the group's communication requests in the competence as {"linhas":[...]}. Each
        /// row carries codigoEmpresa and sequencial, the pair GetMensagensComunicacaoJson needs to
        /// fetch that row's error messages.
        /// </summary>
        public string GetComunicacaoJson(
            int empresa,
            string competencia,
            string empresaFiltro)
        {
            try
            {
                DateTime competenciaInicio = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                DateTime competenciaFim = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
                NativeOdbcExecutor conexao =
                    ConexaoUtil.AbrirExecutorNativo(_hdbc);

                StringBuilder linhas = new StringBuilder();
                MontarComunicacaoLinhas(
                    conexao, empresa, competenciaInicio, competenciaFim, empresaFiltro, linhas);

                StringBuilder json = new StringBuilder();
                json.Append('{');
                json.Append("\"linhas\":[").Append(linhas).Append(']');
                json.Append('}');

                return json.ToString();
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Returns the error code and message rows of one communication request. The request is
        /// located by company code and sequencial, within the competence range.
        /// </summary>
        public string GetMensagensComunicacaoJson(
            int empresa,
            int codigoEmpresaSolicitacao,
            int sequencialSolicitacao,
            string competencia)
        {
            try
            {
                DateTime competenciaInicio = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                DateTime competenciaFim = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);
                NativeOdbcExecutor conexao =
                    ConexaoUtil.AbrirExecutorNativo(_hdbc);

                // The list comes from empresa's group, not from codigoEmpresaSolicitacao.
                string listaGrupo = MontarListaCodigosEmpresa(
                    EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa));

                // Despite its name, this builder holds the SQL text, not result rows.
                StringBuilder linhas = new StringBuilder();
                linhas.Append("SELECT SOLIC.CODIGO_ERRO, SOLIC.MENSAGEM_ERRO ");
                linhas.Append("FROM BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO SOLIC ");
                // Both conditions apply together. The request's company must equal
                // codigoEmpresaSolicitacao and also belong to empresa's group, so a company
                // outside the group gives an empty list.
                linhas.Append("WHERE SOLIC.CODI_EMP = ? AND SOLIC.CODI_EMP IN ")
                    .Append(listaGrupo).Append(' ');
                linhas.Append("AND SOLIC.SEQUENCIAL_SOLICITACAO = ? ");
                linhas.Append("AND SOLIC.COMPETENCIA BETWEEN ? AND ?");

                NativeSqlCommand comando = new NativeSqlCommand
                {
                    CommandModel = linhas.ToString(),
                    TableName = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO"
                };
                // Values are added in the order the ? markers appear in the text: company,
                // sequencial, range start, range end.
                comando.AddArgumentsValue("codigoEmpresaSolicitacao", codigoEmpresaSolicitacao);
                comando.AddArgumentsValue("sequencialSolicitacao", sequencialSolicitacao);
                comando.AddArgumentsValue("competenciaInicio", competenciaInicio);
                comando.AddArgumentsValue("competenciaFim", competenciaFim);

                StringBuilder mensagens = new StringBuilder();
                using (DataTable resultado = conexao.GetDataTable(comando))
                {
                    bool primeira = true;
                    foreach (DataRow linha in resultado.Rows)
                    {
                        string codigo = linha.IsNull(0) ? string.Empty : Convert.ToString(linha[0]).Trim();
                        string descricao = linha.IsNull(1) ? string.Empty : Convert.ToString(linha[1]).Trim();

                        // Rows whose code and message are both null or blank are skipped. The
                        // comma flag is cleared only after a row is actually written, so skipped
                        // rows leave no stray comma.
                        if (codigo.Length == 0 && descricao.Length == 0)
                        {
                            continue;
                        }

                        if (!primeira)
                        {
                            mensagens.Append(',');
                        }
                        primeira = false;

                        mensagens.Append("{\"codigo\":\"").Append(FormatacaoUtil.EscaparJson(codigo)).Append("\",");
                        mensagens.Append("\"descricao\":\"").Append(FormatacaoUtil.EscaparJson(descricao)).Append("\"}");
                    }
                }

                StringBuilder json = new StringBuilder();
                json.Append('{');
                json.Append("\"mensagens\":[").Append(mensagens).Append(']');
                json.Append('}');

                return json.ToString();
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Returns the return messages of one event, identified by company, envio, event id and
        /// note code, as {"mensagens":[...]}. Unlike the other Get methods it has no try/catch, so
        /// a failure reaches the caller as an exception rather than as diagnostic JSON.
        /// </summary>
        public string GetRetornoEventoJson(
            int empresa,
            int iEnvio,
            int idEvento,
            int codiNota)
        {
            NativeOdbcExecutor conexao =
                ConexaoUtil.AbrirExecutorNativo(_hdbc);

            StringBuilder mensagens = new StringBuilder();
            MontarMensagensRetorno(conexao, empresa, iEnvio, idEvento, codiNota, mensagens);

            StringBuilder json = new StringBuilder();
            json.Append('{');
            json.Append("\"mensagens\":[").Append(mensagens).Append(']');
            json.Append('}');

            return json.ToString();
        }

        /// <summary>
        /// Counts the group's events in the competence by situation with a single aggregate query.
        /// Situation 4 counts as rejected, 2 and 7 as processed, and 1, 3 and 8 as in processing.
        /// ObterFiltroSituacao uses the same groups for the page filter.
        /// </summary>
        private static void ObterContadoresAjustes(
            NativeOdbcExecutor conexao,
            int empresa,
            DateTime competenciaInicio,
            DateTime competenciaFim,
            string empresaFiltro,
            out int rejeitados,
            out int emProcessamento,
            out int processados)
        {
            string listaGrupo = MontarListaCodigosEmpresa(
                EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa));
            // A result of 0 or less means no single-company filter. Only a positive code adds the
            // extra condition and its parameter.
            int codigoEmpresaFiltro = FormatacaoUtil.ExtrairCodigoEmpresa(empresaFiltro);

            StringBuilder comandoSql = new StringBuilder();
            comandoSql.Append("SELECT ");
            comandoSql.Append("SUM(CASE WHEN EVENTOS.SITUACAO = 4 THEN 1 ELSE 0 END), ");
            comandoSql.Append("SUM(CASE WHEN EVENTOS.SITUACAO IN (2, 7) THEN 1 ELSE 0 END), ");
            comandoSql.Append("SUM(CASE WHEN EVENTOS.SITUACAO IN (1, 3, 8) THEN 1 ELSE 0 END) ");
            comandoSql.Append("FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS EVENTOS ");
            comandoSql.Append("WHERE EVENTOS.CODI_EMP IN ").Append(listaGrupo).Append(' ');
            comandoSql.Append("AND EVENTOS.COMPETENCIA BETWEEN ? AND ? ");
            comandoSql.Append("AND EVENTOS.ID_EVENTO IN ")
                .Append(ConstanteEventosIds)
                .Append(' ');
            // The ? marker here and the parameter value further down depend on the same test,
            // which keeps markers and values in step.
            if (codigoEmpresaFiltro > 0)
            {
                comandoSql.Append("AND EVENTOS.CODI_EMP = ? ");
            }
            // The same shared condition is appended to the page query, so counting and listing
            // both restrict the sends in the same way.
            comandoSql.Append(ObterCondicaoEnvioValido());

            NativeSqlCommand comando = new NativeSqlCommand
            {
                CommandModel = comandoSql.ToString(),
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            comando.AddArgumentsValue("competenciaInicio", competenciaInicio);
            comando.AddArgumentsValue("competenciaFim", competenciaFim);
            if (codigoEmpresaFiltro > 0)
            {
                comando.AddArgumentsValue("empresaFiltro", codigoEmpresaFiltro);
            }

            // An aggregate query without GROUP BY returns one row even when no event matches, with
            // each SUM null. The IsNull checks turn those nulls into 0, and the else branch covers
            // an empty result set.
            using (DataTable resultado = conexao.GetDataTable(comando))
            {
                if (resultado.Rows.Count > 0)
                {
                    DataRow linha = resultado.Rows[0];
                    // Column order follows the SELECT: column 0 counts situation 4, column 1
                    // counts 2 and 7, and column 2 counts 1, 3 and 8.
                    rejeitados = linha.IsNull(0) ? 0 : Convert.ToInt32(linha[0], CultureInfo.InvariantCulture);
                    processados = linha.IsNull(1) ? 0 : Convert.ToInt32(linha[1], CultureInfo.InvariantCulture);
                    emProcessamento = linha.IsNull(2) ? 0 : Convert.ToInt32(linha[2], CultureInfo.InvariantCulture);
                }
                else
                {
                    rejeitados = 0;
                    processados = 0;
                    emProcessamento = 0;
                }
            }
        }

        /// <summary>
        /// Maps a tab name to the SQL fragment for its situation codes. The comparison is ordinal,
        /// so "Rejeitados" or null falls through and throws.
        /// </summary>
        private static string ObterFiltroSituacao(string situacao)
        {
            if (string.Equals(situacao, "rejeitados", StringComparison.Ordinal))
            {
                return "AND EVENTOS.SITUACAO = 4 ";
            }

            if (string.Equals(situacao, "processados", StringComparison.Ordinal))
            {
                return "AND EVENTOS.SITUACAO IN (2, 7) ";
            }

            if (string.Equals(situacao, "emProcessamento", StringComparison.Ordinal))
            {
                return "AND EVENTOS.SITUACAO IN (1, 3, 8) ";
            }

            throw new ArgumentException("Situacao invalida: " + situacao);
        }

        /// <summary>
        /// Thin wrapper so both event queries in this class take the condition from
        /// EventosEnvioArquivosUtil.
        /// </summary>
        private static string ObterCondicaoEnvioValido()
        {
            return EventosEnvioArquivosUtil.ObterCondicaoEnvioValido();
        }

        /// <summary>
        /// Monta a lista de códigos de empresa do grupo entre parênteses usando valores inteiros.
        /// </summary>
        private static string MontarListaCodigosEmpresa(int[] codigos)
        {
            // An empty group gives "(-1)", which keeps "IN (...)" syntactically valid. Otherwise,
            // for example, {3, 15, 27} becomes "(3,15,27)", written as digits directly into the
            // SQL text.
            if (codigos.Length == 0)
            {
                return "(-1)";
            }

            StringBuilder destino = new StringBuilder();
            destino.Append('(');
            for (int indice = 0; indice < codigos.Length; indice++)
            {
                if (indice > 0) { destino.Append(','); }
                destino.Append(codigos[indice]);
            }
            destino.Append(')');

            return destino.ToString();
        }

        /// <summary>
        /// Writes up to tamanhoPagina event rows into destino and returns true when more rows
        /// exist. It fetches tamanhoPagina + 1 rows. With pagina 3 and size 50, inicio is 101 and
        /// the query reads TOP 51 START AT 101, i.e. rows 101 to 151. If row 151 arrives, it is not
        /// written and only signals that a next page exists.
        /// </summary>
        private static bool MontarAjustesPagina(
            NativeOdbcExecutor conexao,
            int empresa,
            DateTime competenciaInicio,
            DateTime competenciaFim,
            string situacao,
            int pagina,
            string empresaFiltro,
            int tamanhoPagina,
            StringBuilder destino)
        {
            // START AT é 1-based: página 1 começa na linha 1,
            // página 2 no tamanhoPagina+1, e assim por diante.
            int inicio = (pagina - 1) * tamanhoPagina + 1;

            string listaGrupo = MontarListaCodigosEmpresa(
                EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa));
            int codigoEmpresaFiltro = FormatacaoUtil.ExtrairCodigoEmpresa(empresaFiltro);

            StringBuilder comandoSql = new StringBuilder();
            // TOP and START AT are built as text from integers computed in this method, not bound
            // as parameters.
            comandoSql.Append("SELECT TOP ").Append(tamanhoPagina + 1)
                .Append(" START AT ").Append(inicio).Append(' ');
            comandoSql.Append("EVENTOS.I_ENVIO, EVENTOS.CODI_EMP, GEEMP.RAZAO_EMP, GEEMP.CGCE_EMP, ");
            comandoSql.Append("EVENTOS.ID_EVENTO, ");
            comandoSql.Append(EventosEnvioArquivosUtil.ObterCaseTipoEvento("EVENTOS")).Append(", ");
            comandoSql.Append("EVENTOS.CODI_NOTA, ");
            comandoSql.Append("DETALHE.NUMERO_DOCUMENTO, ");
            comandoSql.Append("EVENTOS.COMPETENCIA, ");
            comandoSql.Append("EVENTOS.SITUACAO, ");
            comandoSql.Append("CASE EVENTOS.SITUACAO ");
            comandoSql.Append("  WHEN 1 THEN 'Em Processamento' WHEN 2 THEN 'Recebido/vinculado' ");
            comandoSql.Append("  WHEN 3 THEN 'Recebido/não vinculado' WHEN 4 THEN 'Rejeitado' ");
            comandoSql.Append("  WHEN 7 THEN 'Recebido/vinculado/cancelado' ");
            comandoSql.Append("WHEN 8 THEN 'Recebido/não vinculado/cancelado' ");
            comandoSql.Append("END, EVENTOS.DATA_ENVIO, EVENTOS.HORA_ENVIO ");
            comandoSql.Append("FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS EVENTOS ");
            // The detail table is reduced to one row per company, envio, event and note, keeping
            // the smallest document number. This stops the LEFT JOIN from repeating an event and
            // distorting the page size. Events with no detail get a null document number.
            comandoSql.Append("LEFT JOIN (SELECT D.CODI_EMP, D.I_ENVIO, D.ID_EVENTO, D.CODI_NOTA, ");
            comandoSql.Append("                  MIN(D.NUMERO_DOCUMENTO) AS NUMERO_DOCUMENTO ");
            comandoSql.Append("             FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO D ");
            comandoSql.Append("            GROUP BY D.CODI_EMP, D.I_ENVIO, D.ID_EVENTO, D.CODI_NOTA) DETALHE ");
            comandoSql.Append("  ON DETALHE.CODI_EMP = EVENTOS.CODI_EMP AND DETALHE.I_ENVIO = EVENTOS.I_ENVIO ");
            comandoSql.Append(" AND DETALHE.ID_EVENTO = EVENTOS.ID_EVENTO AND DETALHE.CODI_NOTA = EVENTOS.CODI_NOTA ");
            comandoSql.Append("INNER JOIN BETHADBA.GEEMPRE GEEMP ON GEEMP.CODI_EMP = EVENTOS.CODI_EMP ");
            comandoSql.Append("WHERE EVENTOS.CODI_EMP IN ").Append(listaGrupo).Append(' ');
            comandoSql.Append("AND EVENTOS.COMPETENCIA BETWEEN ? AND ? ");
            comandoSql.Append("AND EVENTOS.ID_EVENTO IN ")
                .Append(ConstanteEventosIds)
                .Append(' ');
            if (codigoEmpresaFiltro > 0)
            {
                comandoSql.Append("AND EVENTOS.CODI_EMP = ? ");
            }
            // Throws for an unknown situacao before any SQL runs.
            comandoSql.Append(ObterFiltroSituacao(situacao));
            comandoSql.Append(ObterCondicaoEnvioValido());
            // A fixed ORDER BY keeps row positions stable between calls, which START AT paging
            // relies on.
            comandoSql.Append("ORDER BY EVENTOS.COMPETENCIA, EVENTOS.I_ENVIO, EVENTOS.ID_EVENTO");

            NativeSqlCommand comando = new NativeSqlCommand
            {
                CommandModel = comandoSql.ToString(),
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            comando.AddArgumentsValue("competenciaInicio", competenciaInicio);
            comando.AddArgumentsValue("competenciaFim", competenciaFim);
            if (codigoEmpresaFiltro > 0)
            {
                comando.AddArgumentsValue("empresaFiltro", codigoEmpresaFiltro);
            }

            using (DataTable resultado = conexao.GetDataTable(comando))
            {
                int linhasLidas = 0;
                bool temProxima = false;
                bool primeiraLinha = true;

                // Values are read by position, so each index here must follow the SELECT column
                // order. Column 5 is the CASE produced by ObterCaseTipoEvento.
                foreach (DataRow linha in resultado.Rows)
                {
                    linhasLidas++;
                    // Only the extra (tamanhoPagina + 1)th row reaches this branch. It sets the
                    // flag and is discarded.
                    if (linhasLidas > tamanhoPagina)
                    {
                        temProxima = true;
                        break;
                    }

                    if (!primeiraLinha)
                    {
                        destino.Append(',');
                    }
                    primeiraLinha = false;

                    // Columns read without IsNull (0, 1, 8, 9, 11) are expected to be non-null. A
                    // DBNull in one of them makes Convert throw InvalidCastException, which the
                    // calling Get method turns into diagnostic JSON.
                    long iEnvio = Convert.ToInt64(linha[0], CultureInfo.InvariantCulture);
                    int empresaCodigo = Convert.ToInt32(linha[1], CultureInfo.InvariantCulture);
                    string razaoEmpresa = linha.IsNull(2) ? string.Empty : Convert.ToString(linha[2]).Trim();
                    string inscricaoEmpresa = linha.IsNull(3) ? string.Empty : Convert.ToString(linha[3]).Trim();
                    bool temIdEvento = !linha.IsNull(4);
                    long idEvento = temIdEvento ? Convert.ToInt64(linha[4], CultureInfo.InvariantCulture) : 0L;
                    string tipoEvento = linha.IsNull(5) ? string.Empty : Convert.ToString(linha[5]).Trim();
                    bool temCodiNota = !linha.IsNull(6);
                    long codiNota = temCodiNota ? Convert.ToInt64(linha[6], CultureInfo.InvariantCulture) : 0L;
                    string numeroDocumento = linha.IsNull(7) ? string.Empty : Convert.ToString(linha[7], CultureInfo.InvariantCulture).Trim();
                    DateTime competencia = Convert.ToDateTime(linha[8], CultureInfo.InvariantCulture);
                    int situacaoNum = Convert.ToInt32(linha[9], CultureInfo.InvariantCulture);
                    string situacaoDescricao = linha.IsNull(10) ? string.Empty : Convert.ToString(linha[10]).Trim();
                    DateTime dataEnvio = Convert.ToDateTime(linha[11], CultureInfo.InvariantCulture);
                    string hora = FormatacaoUtil.FormatarHora(linha[12]);

                    destino.Append('{');
                    destino.Append("\"iEnvio\":").Append(iEnvio).Append(',');
                    // When the column is null, the idEvento or codiNota key is left out instead of
                    // being sent as 0.
                    if (temIdEvento)
                    {
                        destino.Append("\"idEvento\":").Append(idEvento).Append(',');
                    }
                    if (temCodiNota)
                    {
                        destino.Append("\"codiNota\":").Append(codiNota).Append(',');
                    }
                    destino.Append("\"empresaCodigo\":").Append(empresaCodigo).Append(',');
                    // The company label is the formatted code, " - " and the trimmed name, escaped
                    // as one string.
                    destino.Append("\"empresa\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCodigoEmpresa(empresaCodigo) + " - " + razaoEmpresa)).Append("\",");
                    destino.Append("\"inscricao\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCnpjCpf(inscricaoEmpresa))).Append("\",");
                    destino.Append("\"competencia\":\"").Append(competencia.ToString("MM/yyyy", CultureInfo.InvariantCulture)).Append("\",");
                    destino.Append("\"numeroDocumento\":\"").Append(FormatacaoUtil.EscaparJson(numeroDocumento)).Append("\",");
                    destino.Append("\"tipoEvento\":\"").Append(FormatacaoUtil.EscaparJson(tipoEvento)).Append("\",");
                    destino.Append("\"situacao\":\"").Append(FormatacaoUtil.EscaparJson(situacaoDescricao)).Append("\",");
                    // The colour comes from the numeric situation and the text from the SQL CASE,
                    // both taken from the same column.
                    destino.Append("\"situacaoCor\":\"").Append(SituacaoCor(situacaoNum)).Append("\",");
                    destino.Append("\"dataHoraEnvio\":\"")
                        .Append(dataEnvio.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture))
                        .Append(" - ")
                        .Append(hora)
                        .Append('"');
                    destino.Append('}');
                }

                return temProxima;
            }
        }

        /// <summary>
        /// Appends one JSON object per message row of the event, ordered by SEQUENCIAL_MENSAGEM and
        /// comma-separated. With no rows, destino is left untouched. Values are added in the order
        /// of the four ? markers.
        /// </summary>
        private static void MontarMensagensRetorno(
            NativeOdbcExecutor conexao,
            int empresa,
            int iEnvio,
            int idEvento,
            int codiNota,
            StringBuilder destino)
        {
            NativeSqlCommand comando = new NativeSqlCommand
            {
                CommandModel = "SELECT CODIGO_MENSAGEM, TITULO_MENSAGEM, DESCRICAO_MENSAGEM "
                    + "FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_MENSAGEM "
                    + "WHERE CODI_EMP = ? AND I_ENVIO = ? AND ID_EVENTO = ? AND CODI_NOTA = ? "
                    + "ORDER BY SEQUENCIAL_MENSAGEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS_MENSAGEM"
            };
            comando.AddArgumentsValue("empresa", empresa);
            comando.AddArgumentsValue("iEnvio", iEnvio);
            comando.AddArgumentsValue("idEvento", idEvento);
            comando.AddArgumentsValue("codiNota", codiNota);

            using (DataTable resultado = conexao.GetDataTable(comando))
            {
                bool primeira = true;
                foreach (DataRow linha in resultado.Rows)
                {
                    if (!primeira)
                    {
                        destino.Append(',');
                    }
                    primeira = false;

                    string codigo = linha.IsNull(0) ? string.Empty : Convert.ToString(linha[0], CultureInfo.InvariantCulture).Trim();
                    string mensagem = linha.IsNull(1) ? string.Empty : Convert.ToString(linha[1], CultureInfo.InvariantCulture).Trim();
                    string descricao = linha.IsNull(2) ? string.Empty : Convert.ToString(linha[2], CultureInfo.InvariantCulture).Trim();

                    destino.Append('{');
                    destino.Append("\"codigo\":\"").Append(FormatacaoUtil.EscaparJson(codigo)).Append("\",");
                    destino.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(mensagem)).Append("\",");
                    destino.Append("\"descricao\":\"").Append(FormatacaoUtil.EscaparJson(descricao)).Append('"');
                    destino.Append('}');
                }
            }
        }

        /// <summary>
        /// Situation 4 maps to vermelho and 2 to verde. Every other code, including 7 and 1, 3, 8,
        /// maps to neutro.
        /// </summary>
        private static string SituacaoCor(int situacaoNum)
        {
            if (situacaoNum == 4)
            {
                return "vermelho";
            }

            if (situacaoNum == 2)
            {
                return "verde";
            }

            return "neutro";
        }

        /// <summary>
        /// Writes one JSON object per communication request of the group in the competence, ordered
        /// by competence and sequencial. empresaFiltro can narrow it to one company. Unlike the
        /// event queries, this one has no event-id or situation filter.
        /// </summary>
        private static void MontarComunicacaoLinhas(
            NativeOdbcExecutor conexao,
            int empresa,
            DateTime competenciaInicio,
            DateTime competenciaFim,
            string empresaFiltro,
            StringBuilder destino)
        {
            string listaGrupo = MontarListaCodigosEmpresa(
                EmpresaGrupoRepository.ObterCodigosDoGrupo(conexao, empresa));
            int codigoEmpresaFiltro = FormatacaoUtil.ExtrairCodigoEmpresa(empresaFiltro);

            StringBuilder comandoSql = new StringBuilder();
            comandoSql.Append("SELECT SOLIC.CODI_EMP, GEEMP.RAZAO_EMP, GEEMP.CGCE_EMP, SOLIC.COMPETENCIA, SOLIC.TIPO_ARQUIVO, ");
            comandoSql.Append("SOLIC.TIQUETE_SOLICITACAO, SOLIC.TIQUETE_DOWNLOAD, SOLIC.SITUACAO, SOLIC.DATA_SOLICITACAO, SOLIC.DATA_DOWNLOAD, ");
            comandoSql.Append("SOLIC.SEQUENCIAL_SOLICITACAO, SOLIC.CODIGO_ERRO ");
            comandoSql.Append("FROM BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO SOLIC ");
            comandoSql.Append("INNER JOIN BETHADBA.GEEMPRE GEEMP ON GEEMP.CODI_EMP = SOLIC.CODI_EMP ");
            comandoSql.Append("WHERE SOLIC.CODI_EMP IN ").Append(listaGrupo).Append(' ');
            comandoSql.Append("AND SOLIC.COMPETENCIA BETWEEN ? AND ? ");
            if (codigoEmpresaFiltro > 0)
            {
                comandoSql.Append("AND SOLIC.CODI_EMP = ? ");
            }
            comandoSql.Append("ORDER BY SOLIC.COMPETENCIA, SOLIC.SEQUENCIAL_SOLICITACAO");

            NativeSqlCommand comando = new NativeSqlCommand
            {
                CommandModel = comandoSql.ToString(),
                TableName = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO"
            };
            comando.AddArgumentsValue("competenciaInicio", competenciaInicio);
            comando.AddArgumentsValue("competenciaFim", competenciaFim);
            if (codigoEmpresaFiltro > 0)
            {
                comando.AddArgumentsValue("empresaFiltro", codigoEmpresaFiltro);
            }

            using (DataTable resultado = conexao.GetDataTable(comando))
            {
                bool primeiraLinha = true;
                foreach (DataRow linha in resultado.Rows)
                {
                    if (!primeiraLinha)
                    {
                        destino.Append(',');
                    }
                    primeiraLinha = false;

                    // As in the event page, columns read without IsNull are expected non-null; a
                    // DBNull there throws and ends up as diagnostic JSON.
                    int empresaCodigo = Convert.ToInt32(linha[0], CultureInfo.InvariantCulture);
                    string nomeEmpresa = linha.IsNull(1) ? string.Empty : Convert.ToString(linha[1]).Trim();
                    string inscricaoEmpresa = linha.IsNull(2) ? string.Empty : Convert.ToString(linha[2]).Trim();
                    DateTime competencia = Convert.ToDateTime(linha[3], CultureInfo.InvariantCulture);
                    int tipoArquivoNum = Convert.ToInt32(linha[4], CultureInfo.InvariantCulture);
                    bool temTiqueteSolicitacao = !linha.IsNull(5);
                    string tiqueteSolicitacao = temTiqueteSolicitacao
                        ? Convert.ToString(linha[5]).Trim() : string.Empty;
                    bool temTiqueteDownload = !linha.IsNull(6);
                    string tiqueteDownload = temTiqueteDownload
                        ? Convert.ToString(linha[6]).Trim() : string.Empty;
                    int situacaoNum = Convert.ToInt32(linha[7], CultureInfo.InvariantCulture);
                    DateTime dataSolicitacao = Convert.ToDateTime(linha[8], CultureInfo.InvariantCulture);
                    bool temDataDownload = !linha.IsNull(9);
                    DateTime? dataDownload = temDataDownload
                        ? Convert.ToDateTime(linha[9], CultureInfo.InvariantCulture)
                        : (DateTime?)null;
                    int sequencial = Convert.ToInt32(linha[10], CultureInfo.InvariantCulture);
                    // A code that is null or only spaces counts as no message. The result feeds
                    // temMensagem, which tells the caller whether fetching messages is worthwhile.
                    bool temCodigoErro = !linha.IsNull(11) && Convert.ToString(linha[11]).Trim().Length > 0;

                    // Situation 1, or a missing download date, shows the request date; otherwise
                    // the download date is shown. For example, situation 3 with a download date
                    // shows that download date.
                    DateTime dataHoraExibir = situacaoNum == 1 || dataDownload == null
                        ? dataSolicitacao
                        : dataDownload.Value;

                    int mostraDataHora = 1;

                    destino.Append('{');
                    destino.Append("\"empresa\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCodigoEmpresa(empresaCodigo) + " - " + nomeEmpresa)).Append("\",");
                    destino.Append("\"inscricao\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCnpjCpf(inscricaoEmpresa))).Append("\",");
                    destino.Append("\"competencia\":\"").Append(competencia.ToString("MM/yyyy", CultureInfo.InvariantCulture)).Append("\",");
                    destino.Append("\"codigoEmpresa\":").Append(empresaCodigo.ToString(CultureInfo.InvariantCulture)).Append(',');
                    destino.Append("\"sequencial\":").Append(sequencial.ToString(CultureInfo.InvariantCulture)).Append(',');
                    destino.Append("\"temMensagem\":").Append(temCodigoErro ? "true" : "false").Append(',');
                    destino.Append("\"tipoArquivo\":\"").Append(TipoArquivoComunicacaoDescricao(tipoArquivoNum)).Append("\",");
                    // Ticket keys appear only when the column is non-null. A value that is empty
                    // after Trim is still sent.
                    if (temTiqueteSolicitacao)
                    {
                        destino.Append("\"tiqueteSolicitacao\":\"").Append(FormatacaoUtil.EscaparJson(tiqueteSolicitacao)).Append("\",");
                    }
                    if (temTiqueteDownload)
                    {
                        destino.Append("\"tiqueteDownload\":\"").Append(FormatacaoUtil.EscaparJson(tiqueteDownload)).Append("\",");
                    }
                    destino.Append("\"situacao\":\"").Append(SituacaoComunicacaoDescricao(situacaoNum)).Append("\",");
                    // situacaoCor is the last fixed key and ends without a comma, so the optional
                    // dataHora entry starts with one.
                    destino.Append("\"situacaoCor\":\"").Append(SituacaoComunicacaoCor(situacaoNum)).Append('"');

                    if (mostraDataHora != 0)
                    {
                        destino.Append(",\"dataHora\":\"")
                            .Append(dataHoraExibir.ToString("dd/MM/yyyy - HH:mm:ss", CultureInfo.InvariantCulture))
                            .Append('"');
                    }

                    destino.Append('}');
                }
            }
        }

        /// <summary>
        /// Code 1 is Débitos and 2 is Créditos; any other code gives an empty string. The returned
        /// values are constants appended without escaping.
        /// </summary>
        private static string TipoArquivoComunicacaoDescricao(int tipoArquivoNum)
        {
            if (tipoArquivoNum == 1)
            {
                return "Débitos";
            }

            if (tipoArquivoNum == 2)
            {
                return "Créditos";
            }

            return string.Empty;
        }

        /// <summary>
        /// Code 2 is rejected and 3 is success; 1 and any other code fall through to "Em
        /// processamento". SituacaoComunicacaoCor uses the same split for the colour.
        /// </summary>
        private static string SituacaoComunicacaoDescricao(int situacaoNum)
        {
            if (situacaoNum == 2)
            {
                return "Rejeitado";
            }

            if (situacaoNum == 3)
            {
                return "Sucesso";
            }

            return "Em processamento";
        }

        /// <summary>
        /// Same code split as SituacaoComunicacaoDescricao: 2 gives vermelho, 3 gives verde,
        /// anything else neutro.
        /// </summary>
        private static string SituacaoComunicacaoCor(int situacaoNum)
        {
            if (situacaoNum == 2)
            {
                return "vermelho";
            }

            if (situacaoNum == 3)
            {
                return "verde";
            }

            return "neutro";
        }

        /// <summary>
        /// Builds the error object returned by every catch in this class: erroDiagnostico true,
        /// type, message, stack trace, one level of inner exception and the ODBC error text. It is
        /// internal, so other classes in the assembly can produce the same shape.
        /// </summary>
        internal static string MontarJsonErroDiagnostico(Exception excecao)
        {
            StringBuilder destino = new StringBuilder();
            destino.Append('{');
            destino.Append("\"erroDiagnostico\":true,");
            destino.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(excecao.GetType().FullName)).Append("\",");
            destino.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(excecao.Message)).Append("\",");
            destino.Append("\"stackTrace\":\"").Append(FormatacaoUtil.EscaparJson(excecao.StackTrace)).Append("\",");

            Exception interna = excecao.InnerException;
            if (interna != null)
            {
                // Only the direct inner exception is included, without its stack trace, and deeper
                // ones are not followed. The object ends with a comma because sqlErrorCode always
                // follows it.
                destino.Append("\"interna\":{");
                destino.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(interna.GetType().FullName)).Append("\",");
                destino.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(interna.Message)).Append('"');
                destino.Append("},");
            }

            // Always present, and empty when no OdbcException is found.
            destino.Append("\"sqlErrorCode\":\"")
                .Append(FormatacaoUtil.EscaparJson(ObterCodigoErroSql(excecao))).Append('"');
            destino.Append('}');

            return destino.ToString();
        }

        /// <summary>
        /// Looks for an OdbcException in the exception itself or its direct inner exception, then
        /// joins every error as NativeError:Message separated by " | ". For example, two errors
        /// give "100:first | 200:second". Returns an empty string when none is found or the error
        /// collection is empty.
        /// </summary>
        private static string ObterCodigoErroSql(Exception excecao)
        {
            OdbcException odbc = excecao as OdbcException;
            if (odbc == null)
            {
                odbc = excecao.InnerException as OdbcException;
            }

            if (odbc == null || odbc.Errors == null || odbc.Errors.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder destino = new StringBuilder();
            for (int indice = 0; indice < odbc.Errors.Count; indice++)
            {
                if (indice > 0)
                {
                    destino.Append(" | ");
                }
                destino.Append(odbc.Errors[indice].NativeError).Append(':').Append(odbc.Errors[indice].Message);
            }

            return destino.ToString();
        }
    }
}
