/*
 * Builds the accountant's company dashboard as one JSON string for the native process. It reads
 * the enabled centralizing groups through the handle stored by ConfigureHandle and maps every
 * company whose registration root matches a group to that group's head company (matriz). It then
 * adds balances, latest import times, rejected and in-progress counts, and today's activity onto
 * the matriz. Every aggregation helper reads the same filial-to-matriz map and fills dictionaries
 * owned by GetPainelEmpresasJson, so the map must be built before any of them run. MontarJson
 * turns those dictionaries into per-company statuses plus a summary, and any exception becomes a
 * diagnostic JSON instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.PainelEmpresas
{
    /// <summary>
    /// Regra principal de negócio do Painel de Empresas do Contador (processo nativo).
    /// </summary>
    internal sealed class PainelEmpresasService
    {
        /// <summary>
        /// Stays zero until ConfigureHandle runs, and GetPainelEmpresasJson passes it as is to
        /// ConexaoUtil.AbrirExecutorNativo, so ConfigureHandle has to be called first.
        /// </summary>
        private IntPtr _hdbc = IntPtr.Zero;

        /// <summary>
        /// Grupo de imposto habilitado para uso do painel: empresa centralizadora com vigência ativa e
        /// credenciais da API cadastradas na tabela GEAPURACAO_ASSISTIDA_CREDENCIAIS.
        /// </summary>
        private sealed class GrupoHabilitado
        {
            /// <summary>
            /// Company code of the centralizing company; it is the key of every per-matriz
            /// dictionary and the value every filial in the map points to.
            /// </summary>
            public int Matriz;
            /// <summary>
            /// Trimmed, and empty when the column is null; a group with an empty root is skipped
            /// while building the map, so it gets no aggregates and is shown with zero balance.
            /// </summary>
            public string RaizCnpjCaepf;
            /// <summary>
            /// Selects how the root is matched: 1 compares the first 8 characters, 6 the first 9,
            /// and any other value maps only the matriz to itself.
            /// </summary>
            public int TinsEmp;
            public string RazaoEmp;
            /// <summary>
            /// Shown, after formatting and escaping, as the "inscricao" field of the JSON.
            /// </summary>
            public string CgceEmp;
        }

        /// <summary>
        /// Armazena o handle da conexão nativa para uso na execução do serviço.
        /// </summary>
        public void ConfigureHandle(IntPtr hdbc)
        {
            // Kept on the instance, so later calls to GetPainelEmpresasJson reuse the same handle
            // until it is replaced.
            _hdbc = hdbc;
        }

        /// <summary>
        /// Ponto de entrada da regra no processo nativo: obtém os dados do painel e os devolve em JSON.
        /// Em caso de falha, devolve um JSON de diagnóstico com o erro.
        /// </summary>
        public string GetPainelEmpresasJson(int empresa, string competencia)
        {
            // The whole pipeline sits in one try, so a failure in any query or conversion yields
            // only the diagnostic JSON and never a partial dashboard.
            try
            {
                // 1. Datas inicial e final do mês da competência selecionada.
                DateTime competenciaInicio = FormatacaoUtil.ObterPrimeiroDiaCompetencia(competencia);
                // Both bounds feed the BETWEEN filters of the status queries and the latest-import
                // lookup; the balance lookup receives only the start.
                DateTime competenciaFim = FormatacaoUtil.ObterUltimoDiaCompetencia(competencia);

                // 2. Conexão nativa a partir do handle recebido de C++.
                NativeOdbcExecutor conexao = ConexaoUtil.AbrirExecutorNativo(_hdbc);

                // 3. Grupos de imposto habilitados: centralizadora (CENTRALIZACAO = 1), com vigência ativa
                //    na data atual e com credenciais da API cadastradas.
                List<GrupoHabilitado> grupos = ObterGruposHabilitados(conexao);
                // Keys are every company code in scope and values their matriz; later queries
                // filter on exactly these keys, so each row they return can be looked up in the
                // map.
                Dictionary<int, int> mapaFilialMatriz = ObterMapaFilialMatriz(conexao, grupos);
                // Filled in place by the helpers; a matriz with no rows keeps no entry, and
                // MontarJson then falls back to zero or to no date.
                Dictionary<int, decimal> saldoPorMatriz = new Dictionary<int, decimal>();
                Dictionary<int, DateTime> atualizacaoPorMatriz = new Dictionary<int, DateTime>();
                ObterSaldoEAtualizacao(conexao, mapaFilialMatriz, competenciaInicio, competenciaFim, saldoPorMatriz, atualizacaoPorMatriz);

                // 4. Status de apuração por matriz: eventos de envio e solicitações de comunicação.
                Dictionary<int, int> rejeitadosPorMatriz = new Dictionary<int, int>();
                Dictionary<int, int> emProcessamentoPorMatriz = new Dictionary<int, int>();
                ObterStatusEventos(conexao, mapaFilialMatriz, competenciaInicio, competenciaFim, rejeitadosPorMatriz, emProcessamentoPorMatriz);
                // Both sources add into the same two dictionaries, so a matriz's rejected count is
                // the sum over event rows and communication rows of all its companies.
                ObterStatusComunicacao(conexao, mapaFilialMatriz, competenciaInicio, competenciaFim, rejeitadosPorMatriz, emProcessamentoPorMatriz);

                // 5. Matrizes que já tiveram algum documento apurado hoje.
                HashSet<int> matrizesComAtualizacaoNoDia = ObterMatrizesComAtualizacaoNoDia(conexao, mapaFilialMatriz);

                // 6. Monta o JSON de retorno.
                return MontarJson(grupos, saldoPorMatriz, atualizacaoPorMatriz, rejeitadosPorMatriz, emProcessamentoPorMatriz, matrizesComAtualizacaoNoDia);
            }
            catch (Exception excecao)
            {
                return MontarJsonErroDiagnostico(excecao);
            }
        }

        /// <summary>
        /// Obtém todas as matrizes (CENTRALIZACAO = 1) com vigência ativa na data atual e com credenciais
        /// da API cadastradas.
        /// </summary>
        private static List<GrupoHabilitado> ObterGruposHabilitados(NativeOdbcExecutor conexao)
        {
            // A group qualifies only when its VIGENCIA equals the one the database function
            // returns for today's date, root and type, and a credential row with non-empty client
            // id and secret exists.
            NativeSqlCommand command = new NativeSqlCommand
            {
                CommandModel = "SELECT GC.CODI_EMP, GC.RAIZ_CNPJ_CAEPF, GC.TINS_EMP, E.RAZAO_EMP, E.CGCE_EMP " +
                    "FROM BETHADBA.GEEMPRE_CENTRALIZADORA GC " +
                    "JOIN BETHADBA.GEEMPRE E ON E.CODI_EMP = GC.CODI_EMP " +
                    "WHERE GC.CENTRALIZACAO = 1 " +
                    "AND GC.VIGENCIA = MELLETRO.D_BUSCA_VIGENCIA_EMPRESA_CENTRALIZADORA_POR_RAIZ(CURRENT DATE, GC.RAIZ_CNPJ_CAEPF, GC.TINS_EMP) " +
                    "AND EXISTS (SELECT 1 FROM BETHADBA.GEAPURACAO_ASSISTIDA_CREDENCIAIS CRED " +
                    "             WHERE CRED.CODI_EMP = GC.CODI_EMP " +
                    "               AND CRED.CLIENT_ID <> '' AND CRED.CLIENT_SECRET <> '') " +
                    "ORDER BY GC.CODI_EMP",
                TableName = "GEEMPRE_CENTRALIZADORA"
            };

            List<GrupoHabilitado> retorno = new List<GrupoHabilitado>();
            using (DataTable tabela = conexao.GetDataTable(command))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    // Columns are read by position in SELECT order; the text columns become empty
                    // strings when null, while the two codes are converted directly.
                    retorno.Add(new GrupoHabilitado
                    {
                        Matriz = Convert.ToInt32(linha[0], CultureInfo.InvariantCulture),
                        RaizCnpjCaepf = linha.IsNull(1) ? string.Empty : Convert.ToString(linha[1]).Trim(),
                        TinsEmp = Convert.ToInt32(linha[2], CultureInfo.InvariantCulture),
                        RazaoEmp = linha.IsNull(3) ? string.Empty : Convert.ToString(linha[3]).Trim(),
                        CgceEmp = linha.IsNull(4) ? string.Empty : Convert.ToString(linha[4]).Trim()
                    });
                }
            }

            return retorno;
        }

        /// <summary>
        /// Monta o mapa empresa -> matriz de cada grupo habilitado, casando a raiz do CGCE_EMP
        /// (8 posições para TINS_EMP = 1 / 9 posições para TINS_EMP = 6) com a raiz do grupo.
        /// Grupos com outro tipo de inscrição mapeiam apenas a própria matriz.
        /// </summary>
        private static Dictionary<int, int> ObterMapaFilialMatriz(NativeOdbcExecutor conexao, List<GrupoHabilitado> grupos)
        {
            Dictionary<int, int> retorno = new Dictionary<int, int>();
            if (grupos.Count == 0)
            {
                return retorno;
            }

            // (TINS_EMP, raiz) -> matriz, separado por tipo de inscrição.
            Dictionary<string, int> indice = new Dictionary<string, int>();
            List<string> raizesJuridica = new List<string>(); // CNPJ base (8 posições)
            List<string> raizesFisica = new List<string>();   // CPF (9 posições)

            foreach (GrupoHabilitado grupo in grupos)
            {
                if (string.IsNullOrEmpty(grupo.RaizCnpjCaepf))
                {
                    continue;
                }
                // Key in the form type, pipe, root, such as "1|12345678"; if two groups share type
                // and root, the later one in query order owns the key.
                indice[grupo.TinsEmp + "|" + grupo.RaizCnpjCaepf] = grupo.Matriz;
                if (grupo.TinsEmp == 1)
                {
                    raizesJuridica.Add(grupo.RaizCnpjCaepf);
                }
                else if (grupo.TinsEmp == 6)
                {
                    raizesFisica.Add(grupo.RaizCnpjCaepf);
                }
                else
                {
                    // Other registration types get no database lookup, so only the matriz itself
                    // enters the map, pointing to itself.
                    retorno[grupo.Matriz] = grupo.Matriz;
                }
            }

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT E.CODI_EMP, E.TINS_EMP, ");
            // Computes the same root the index uses, so the key rebuilt from each row can match a
            // group entry; for other types the CASE gives NULL, which is read as empty.
            sql.Append("CASE WHEN E.TINS_EMP = 1 THEN SUBSTRING(E.CGCE_EMP,1,8) WHEN E.TINS_EMP = 6 THEN SUBSTRING(E.CGCE_EMP,1,9) END ");
            sql.Append("FROM BETHADBA.GEEMPRE E WHERE ");
            // Tracks whether any condition was appended; with none the WHERE would be empty, so
            // the method returns before running the query.
            bool condicaoGeral = false;
            if (raizesJuridica.Count > 0)
            {
                sql.Append("(E.TINS_EMP = 1 AND SUBSTRING(E.CGCE_EMP,1,8) IN (").Append(MontarListaLiteralQuoted(raizesJuridica)).Append(")) ");
                condicaoGeral = true;
            }
            if (raizesFisica.Count > 0)
            {
                if (condicaoGeral)
                {
                    // Joins the two blocks; with one legal root 12345678 and one physical root
                    // 123456789 the filter reads (type 1 AND first 8 IN ('12345678')) OR (type 6
                    // AND first 9 IN ('123456789')).
                    sql.Append("OR ");
                }
                sql.Append("(E.TINS_EMP = 6 AND SUBSTRING(E.CGCE_EMP,1,9) IN (").Append(MontarListaLiteralQuoted(raizesFisica)).Append(")) ");
                condicaoGeral = true;
            }
            if (!condicaoGeral)
            {
                return retorno;
            }

            NativeSqlCommand command = new NativeSqlCommand
            {
                CommandModel = sql.ToString(),
                TableName = "GEEMPRE"
            };

            using (DataTable tabela = conexao.GetDataTable(command))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    int codigoEmpresa = Convert.ToInt32(linha[0], CultureInfo.InvariantCulture);
                    int tins = Convert.ToInt32(linha[1], CultureInfo.InvariantCulture);
                    string raizEmpresa = linha.IsNull(2) ? string.Empty : Convert.ToString(linha[2]).Trim();
                    int matriz;
                    // The IN filter already restricts roots, and this lookup by type and root
                    // finds which matriz owns the company; rows with no match are skipped.
                    if (indice.TryGetValue(tins + "|" + raizEmpresa, out matriz))
                    {
                        // The matriz itself also lands here, mapped to itself, whenever its own
                        // CGCE_EMP root matches its group's root.
                        retorno[codigoEmpresa] = matriz;
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Monta uma lista de literais de string SQL já escapados e separados por vírgula.
        /// </summary>
        private static string MontarListaLiteralQuoted(List<string> valores)
        {
            StringBuilder texto = new StringBuilder();
            for (int indice = 0; indice < valores.Count; indice++)
            {
                if (indice > 0)
                {
                    texto.Append(',');
                }
                // Single quotes inside a value are doubled, so the values 12345678 and O'1 produce
                // '12345678','O''1'.
                texto.Append('\'').Append(valores[indice].Replace("'", "''")).Append('\'');
            }
            return texto.ToString();
        }

        /// <summary>
        /// Monta uma lista de códigos de empresa já concatenados e convertidos para texto no formato
        /// esperado em condições do tipo "CODI_EMP IN (...)".
        /// </summary>
        private static string MontarListaCodigosEmpresa(ICollection<int> codigos)
        {
            if (codigos.Count == 0)
            {
                // Keeps the IN clause well-formed instead of producing "()"; the callers in this
                // class already return early on an empty map.
                return "(-1)";
            }

            StringBuilder texto = new StringBuilder();
            texto.Append('(');
            bool primeiro = true;
            foreach (int codigo in codigos)
            {
                if (!primeiro)
                {
                    texto.Append(',');
                }
                primeiro = false;
                // Codes 10 and 25 produce "(10,25)", which callers insert directly after "IN".
                texto.Append(codigo);
            }
            texto.Append(')');
            return texto.ToString();
        }

        /// <summary>
        /// Soma o saldo da competência e obtém a última atualização (data+hora) de débito de todas as
        /// empresas de cada grupo, atribuindo tudo à empresa matriz de cada um.
        /// </summary>
        private static void ObterSaldoEAtualizacao(
            NativeOdbcExecutor conexao,
            Dictionary<int, int> mapaFilialMatriz,
            DateTime competenciaInicio,
            DateTime competenciaFim,
            Dictionary<int, decimal> saldoPorMatriz,
            Dictionary<int, DateTime> atualizacaoPorMatriz)
        {
            if (mapaFilialMatriz.Count == 0)
            {
                return;
            }

            // Saldo da competência selecionada, somado por matriz.
            string listaCodigos = DebitosRepository.MontarListaCodigos(mapaFilialMatriz.Keys);
            // The code list is built by DebitosRepository's own helper; totals per company are
            // summed into their matriz, so filiais 10 and 11 of matriz 10 with 100.00 and 50.50
            // give 150.50.
            foreach (KeyValuePair<int, decimal> linha in DebitosRepository.ObterTotaisPorEmpresa(conexao, listaCodigos, competenciaInicio))
            {
                // Uses the indexer, relying on the repository returning only codes from
                // listaCodigos; an unknown code would throw and end in the diagnostic JSON.
                int matriz = mapaFilialMatriz[linha.Key];
                decimal atual;
                saldoPorMatriz[matriz] = saldoPorMatriz.TryGetValue(matriz, out atual) ? atual + linha.Value : linha.Value;
            }

            // Última atualização (data+hora): a mais recente entre as empresas de cada matriz.
            foreach (KeyValuePair<int, DateTime> linha in DebitosRepository.ObterUltimaImportacaoPorEmpresa(conexao, listaCodigos, competenciaInicio, competenciaFim))
            {
                int matriz = mapaFilialMatriz[linha.Key];
                DateTime atual;
                // Keeps the latest value: company 10 at 10:00 and company 11 at 14:30 give the
                // matriz 14:30; an equal value keeps the earlier one.
                if (!atualizacaoPorMatriz.TryGetValue(matriz, out atual) || linha.Value > atual)
                {
                    atualizacaoPorMatriz[matriz] = linha.Value;
                }
            }
        }

        /// <summary>
        /// Acumula, por empresa matriz, a quantidade de eventos de envio rejeitados (SITUACAO = 4) e em
        /// processamento (SITUACAO IN (1, 3, 8)) na competência selecionada.
        /// </summary>
        private static void ObterStatusEventos(
            NativeOdbcExecutor conexao,
            Dictionary<int, int> mapaFilialMatriz,
            DateTime competenciaInicio,
            DateTime competenciaFim,
            Dictionary<int, int> rejeitadosPorMatriz,
            Dictionary<int, int> emProcessamentoPorMatriz)
        {
            if (mapaFilialMatriz.Count == 0)
            {
                return;
            }

            // Company codes are written into the SQL text, while the period goes through the two
            // placeholders added below.
            string listaCodigos = MontarListaCodigosEmpresa(mapaFilialMatriz.Keys);
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT EVENTOS.CODI_EMP, ");
            sql.Append("SUM(CASE WHEN EVENTOS.SITUACAO = 4 THEN 1 ELSE 0 END), ");
            sql.Append("SUM(CASE WHEN EVENTOS.SITUACAO IN (1, 3, 8) THEN 1 ELSE 0 END) ");
            sql.Append("FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS EVENTOS ");
            sql.Append("WHERE EVENTOS.CODI_EMP IN ").Append(listaCodigos).Append(' ');
            sql.Append("AND EVENTOS.COMPETENCIA BETWEEN ? AND ? ");
            sql.Append("AND EVENTOS.ID_EVENTO IN ")
               .Append("(110001, 112110, 112120, 112130, 112140, 112150, 211120, 211124, 211130, 211150)").Append(' ');
            // The fragment is appended as is between the event-id filter and GROUP BY, which is
            // why the id list ends with a space.
            sql.Append(EventosEnvioArquivosUtil.ObterCondicaoEnvioValido());
            sql.Append("GROUP BY EVENTOS.CODI_EMP");

            NativeSqlCommand command = new NativeSqlCommand
            {
                CommandModel = sql.ToString(),
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            // Added start first, then end, the same order as the two placeholders in the BETWEEN.
            command.AddArgumentsValue("competenciaInicio", competenciaInicio);
            command.AddArgumentsValue("competenciaFim", competenciaFim);

            using (DataTable tabela = conexao.GetDataTable(command))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    int empresa = Convert.ToInt32(linha[0], CultureInfo.InvariantCulture);
                    int matriz = mapaFilialMatriz[empresa];
                    // A null sum is treated as zero, so it never blocks the accumulation below.
                    int rejeitados = linha.IsNull(1) ? 0 : Convert.ToInt32(linha[1], CultureInfo.InvariantCulture);
                    int emProcessamento = linha.IsNull(2) ? 0 : Convert.ToInt32(linha[2], CultureInfo.InvariantCulture);
                    int atualRejeitados;
                    // Adds companies of the same group together: company 10 with 2 rejections and
                    // company 11 with 1 give matriz 10 a total of 3.
                    rejeitadosPorMatriz[matriz] = rejeitadosPorMatriz.TryGetValue(matriz, out atualRejeitados) ? atualRejeitados + rejeitados : rejeitados;
                    int atualProcessamento;
                    emProcessamentoPorMatriz[matriz] = emProcessamentoPorMatriz.TryGetValue(matriz, out atualProcessamento) ? atualProcessamento + emProcessamento : emProcessamento;
                }
            }
        }

        /// <summary>
        /// Acumula, por empresa matriz, a quantidade de solicitações de comunicação (TIPO_ARQUIVO 1 e 2)
        /// com erro (SITUACAO = 2) e pendentes (SITUACAO = 1) na competência selecionada.
        /// </summary>
        private static void ObterStatusComunicacao(
            NativeOdbcExecutor conexao,
            Dictionary<int, int> mapaFilialMatriz,
            DateTime competenciaInicio,
            DateTime competenciaFim,
            Dictionary<int, int> rejeitadosPorMatriz,
            Dictionary<int, int> emProcessamentoPorMatriz)
        {
            if (mapaFilialMatriz.Count == 0)
            {
                return;
            }

            string listaCodigos = MontarListaCodigosEmpresa(mapaFilialMatriz.Keys);
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT SOLIC.CODI_EMP, ");
            sql.Append("SUM(CASE WHEN SOLIC.SITUACAO = 2 THEN 1 ELSE 0 END), ");
            sql.Append("SUM(CASE WHEN SOLIC.SITUACAO = 1 THEN 1 ELSE 0 END) ");
            // Same shape as the events query, but here SITUACAO 2 counts as rejected and 1 as in
            // progress.
            sql.Append("FROM BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO SOLIC ");
            sql.Append("WHERE SOLIC.CODI_EMP IN ").Append(listaCodigos).Append(' ');
            sql.Append("AND SOLIC.COMPETENCIA BETWEEN ? AND ? ");
            sql.Append("AND SOLIC.TIPO_ARQUIVO IN (1, 2) ");
            sql.Append("GROUP BY SOLIC.CODI_EMP");

            NativeSqlCommand command = new NativeSqlCommand
            {
                CommandModel = sql.ToString(),
                TableName = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO"
            };
            command.AddArgumentsValue("competenciaInicio", competenciaInicio);
            command.AddArgumentsValue("competenciaFim", competenciaFim);

            using (DataTable tabela = conexao.GetDataTable(command))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    int empresa = Convert.ToInt32(linha[0], CultureInfo.InvariantCulture);
                    int matriz = mapaFilialMatriz[empresa];
                    int errosRelatorio = linha.IsNull(1) ? 0 : Convert.ToInt32(linha[1], CultureInfo.InvariantCulture);
                    int emProcessamentoRelatorio = linha.IsNull(2) ? 0 : Convert.ToInt32(linha[2], CultureInfo.InvariantCulture);
                    int atualRejeitados;
                    // Adds onto the event totals: 3 rejected events plus 1 communication error
                    // give 4, and any value above zero alone makes the status "Erro".
                    rejeitadosPorMatriz[matriz] = rejeitadosPorMatriz.TryGetValue(matriz, out atualRejeitados) ? atualRejeitados + errosRelatorio : errosRelatorio;
                    int atualProcessamento;
                    emProcessamentoPorMatriz[matriz] = emProcessamentoPorMatriz.TryGetValue(matriz, out atualProcessamento) ? atualProcessamento + emProcessamentoRelatorio : emProcessamentoRelatorio;
                }
            }
        }

        /// <summary>
        /// Retorna o conjunto de matrizes que já tiveram pelo menos um documento apurado hoje (data do
        /// download ou, na falta dela, data da solicitação), considerando os dois tipos de arquivo.
        /// </summary>
        private static HashSet<int> ObterMatrizesComAtualizacaoNoDia(NativeOdbcExecutor conexao, Dictionary<int, int> mapaFilialMatriz)
        {
            HashSet<int> retorno = new HashSet<int>();
            if (mapaFilialMatriz.Count == 0)
            {
                return retorno;
            }

            string listaCodigos = MontarListaCodigosEmpresa(mapaFilialMatriz.Keys);
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DISTINCT SOL.CODI_EMP ");
            sql.Append("FROM BETHADBA.EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO SOL ");
            sql.Append("WHERE SOL.CODI_EMP IN ").Append(listaCodigos).Append(' ');
            sql.Append("AND SOL.TIPO_ARQUIVO IN (1, 2) ");
            // Counts a request with origin 'A' only when SITUACAO is 3, and a request with origin
            // 'M' in any situation.
            sql.Append("AND ((SOL.ORIGEM_SOLICITACAO = 'A' AND SOL.SITUACAO = 3) OR SOL.ORIGEM_SOLICITACAO = 'M') ");
            // Uses the download date, or the request date when that is null, compared with the
            // database's current date; there is no competence filter, so activity today counts for
            // any period.
            sql.Append("AND CAST(COALESCE(SOL.DATA_DOWNLOAD, SOL.DATA_SOLICITACAO) AS DATE) = CURRENT DATE");

            NativeSqlCommand command = new NativeSqlCommand
            {
                CommandModel = sql.ToString(),
                TableName = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO"
            };

            using (DataTable tabela = conexao.GetDataTable(command))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    int empresa = Convert.ToInt32(linha[0], CultureInfo.InvariantCulture);
                    // Several companies of the same matriz collapse into one entry of the set.
                    retorno.Add(mapaFilialMatriz[empresa]);
                }
            }
            return retorno;
        }

        /// <summary>
        /// Rejections win over pending work: (1,5) gives "Erro", (0,2) gives "Atenção" and (0,0)
        /// gives "Sucesso"; MontarJson compares these exact strings.
        /// </summary>
        private static string CalcularStatus(int rejeitados, int emProcessamento)
        {
            if (rejeitados > 0)
            {
                return "Erro";
            }
            if (emProcessamento > 0)
            {
                return "Atenção";
            }
            return "Sucesso";
        }

        private static string MontarJson(List<GrupoHabilitado> grupos, Dictionary<int, decimal> saldoPorMatriz, Dictionary<int, DateTime> atualizacaoPorMatriz, Dictionary<int, int> rejeitadosPorMatriz, Dictionary<int, int> emProcessamentoPorMatriz, HashSet<int> matrizesComAtualizacaoNoDia)
        {
            // Indexed by matriz code, so a repeated code keeps the last group and each code
            // appears once in the array.
            Dictionary<int, GrupoHabilitado> indiceGrupos = new Dictionary<int, GrupoHabilitado>();
            foreach (GrupoHabilitado grupo in grupos)
            {
                indiceGrupos[grupo.Matriz] = grupo;
            }

            // Conta empresas por status para o card "Resumo das empresas".
            int contagemErro = 0;
            int contagemAtencao = 0;
            int contagemSucesso = 0;
            bool algumaSemAtualizacaoNoDia = false;

            StringBuilder arrayEmpresas = new StringBuilder();
            bool primeiraEmpresa = true;
            // Ordena pelo código SEM formatação (numérico) e só formata na hora de montar o JSON.
            foreach (int codigo in indiceGrupos.Keys.OrderBy(codigo => codigo))
            {
                GrupoHabilitado grupo = indiceGrupos[codigo];
                decimal saldo;
                // A missing key leaves the default, so the balance and both counts read as zero.
                saldoPorMatriz.TryGetValue(codigo, out saldo);

                int rejeitados;
                rejeitadosPorMatriz.TryGetValue(codigo, out rejeitados);
                int emProcessamento;
                emProcessamentoPorMatriz.TryGetValue(codigo, out emProcessamento);
                string status = CalcularStatus(rejeitados, emProcessamento);

                // Missing activity today turns "Sucesso" into "Atenção" but leaves "Erro" as it
                // is; (0,0) with no activity gives "Atenção" and cicloAutomaticoPendente true.
                bool semAtualizacaoNoDia = !matrizesComAtualizacaoNoDia.Contains(codigo);
                if (semAtualizacaoNoDia)
                {
                    algumaSemAtualizacaoNoDia = true;
                    if (status == "Sucesso")
                    {
                        status = "Atenção";
                    }
                }

                // Each company is counted once, so the three totals add up to the number of
                // entries in the empresas array.
                if (status == "Erro") { contagemErro++; }
                else if (status == "Atenção") { contagemAtencao++; }
                else { contagemSucesso++; }

                // Formatado SÓ AQUI, no momento exato de gerar o JSON.
                DateTime dataAtualizacao;
                // Empty when no import was found; otherwise day/month/year, a dash, then 24-hour
                // time with seconds.
                string atualizacao = atualizacaoPorMatriz.TryGetValue(codigo, out dataAtualizacao)
                    ? dataAtualizacao.ToString("dd/MM/yyyy - HH:mm:ss", CultureInfo.InvariantCulture)
                    : string.Empty;

                if (!primeiraEmpresa) { arrayEmpresas.Append(','); }
                primeiraEmpresa = false;
                arrayEmpresas.Append('{');
                // Status and date come from fixed strings and a fixed pattern and go in unescaped,
                // whereas the company name and registration pass through EscaparJson.
                arrayEmpresas.Append("\"status\":\"").Append(status).Append("\",");
                arrayEmpresas.Append("\"codigo\":\"").Append(FormatacaoUtil.FormatarCodigoEmpresa(codigo)).Append("\",");
                arrayEmpresas.Append("\"razaoSocial\":\"").Append(FormatacaoUtil.EscaparJson(grupo.RazaoEmp)).Append("\",");
                arrayEmpresas.Append("\"inscricao\":\"").Append(FormatacaoUtil.EscaparJson(FormatacaoUtil.FormatarCnpjCpf(grupo.CgceEmp))).Append("\",");
                // Written as a bare JSON number without quotes, unlike the other fields.
                arrayEmpresas.Append("\"saldoCbs\":").Append(FormatacaoUtil.FormatarDecimal(saldo)).Append(',');
                // Créditos sempre zerados.
                arrayEmpresas.Append("\"creditosCbs\":0.00,");
                arrayEmpresas.Append("\"atualizacaoCbs\":\"").Append(atualizacao).Append("\",");
                arrayEmpresas.Append("\"cicloAutomaticoPendente\":").Append(semAtualizacaoNoDia ? "true" : "false");
                arrayEmpresas.Append('}');
            }

            StringBuilder retorno = new StringBuilder();
            retorno.Append('{');
            retorno.Append("\"resumo\":{");
            retorno.Append("\"erro\":").Append(contagemErro).Append(',');
            retorno.Append("\"atencao\":").Append(contagemAtencao).Append(',');
            retorno.Append("\"sucesso\":").Append(contagemSucesso);
            retorno.Append("},");
            // True when at least one company lacked activity today; with no groups it is false,
            // the array is empty and every count is zero.
            retorno.Append("\"avisoCicloAutomatico\":").Append(algumaSemAtualizacaoNoDia ? "true" : "false").Append(',');
            retorno.Append("\"empresas\":[").Append(arrayEmpresas).Append(']');
            retorno.Append('}');
            return retorno.ToString();
        }

        /// <summary>
        /// Monta um JSON de diagnóstico de erro com o tipo, a mensagem e a pilha da exceção.
        /// </summary>
        private static string MontarJsonErroDiagnostico(Exception excecao)
        {
            StringBuilder retorno = new StringBuilder();
            retorno.Append('{');
            // The flag and the missing "resumo" and "empresas" keys let the caller tell this
            // payload apart from a normal dashboard.
            retorno.Append("\"erroDiagnostico\":true,");
            retorno.Append("\"tipo\":\"").Append(FormatacaoUtil.EscaparJson(excecao.GetType().FullName)).Append("\",");
            retorno.Append("\"mensagem\":\"").Append(FormatacaoUtil.EscaparJson(excecao.Message)).Append("\",");
            retorno.Append("\"stackTrace\":\"").Append(FormatacaoUtil.EscaparJson(excecao.StackTrace)).Append('\"');
            retorno.Append('}');
            return retorno.ToString();
        }
    }
}
