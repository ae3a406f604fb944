/*
 * Sends pending time-sheet audit records one at a time. The public Enviar reads up to 50 rows,
 * then posts each record's JSON through a single ClienteAuditoria. One MetricasEnvio is shared
 * across the run and written once at the end. Each response is classified as a communication
 * failure, a success, a recoverable error or some other error, and each branch records metrics and
 * a history entry through its own HistoricoEnvio.Registrar overload. When an admission-type record
 * succeeds, pending rows that match the same employee or the same document are counted and then
 * updated with situation value 4.
 */
using Agente_comunicacao.Comum;
using Agente_comunicacao.Comunicacao.Autenticacao;
using Agente_comunicacao.Recursos;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace Agente_comunicacao.Comunicacao.Auditoria.Envio.FolhaPonto
{
    /// <summary>
    /// Holds no state of its own. Every method receives the connection, and the per-run client and
    /// metrics are passed down as parameters.
    /// </summary>
    internal static class EnvioIndividualFolhaPonto
    {
        private const int SituacaoPendente = 0;
        private const int SituacaoReprocessar = 3;
        private const int SituacaoDescartada = 4;
        private const int TentativasIniciais = 0;
        /// <summary>
        /// Goes into the TOP clause of ConsultarPendentes, so one call handles at most 50 records
        /// and the rest wait for a later call.
        /// </summary>
        private const int LimiteRegistros = 50;

        /// <summary>
        /// Returns early, without creating a client or writing metrics, when the connection is
        /// null, sending is disabled or nothing is pending. Metrics are therefore only stored for
        /// runs that attempted at least one record.
        /// </summary>
        public static void Enviar(MultiConexaoSybase conexao)
        {
            if (conexao == null || RegrasConsulta.EnvioDesabilitado(conexao))
            {
                return;
            }
            List<RegistroFolhaPonto> registros = ConsultarPendentes(conexao);
            if (registros.Count == 0)
            {
                return;
            }

            // One authentication context and one client serve every record of the run.
            ClienteAuditoria cliente = new ClienteAuditoria(new ContextoAutenticacao(conexao));
            MetricasEnvio metricas = new MetricasEnvio();
            // Records go out in query order. An exception while handling one record is caught
            // inside the per-record Enviar, so the loop continues with the next record.
            foreach (RegistroFolhaPonto registro in registros)
            {
                Enviar(conexao, cliente, registro, metricas);
            }
            // Written once after the loop so the whole run's counters are stored together.
            metricas.Gravar(conexao);
        }

        /// <summary>
        /// Times only serialization plus the HTTP call. The stopwatch stops before
        /// ProcessarResposta, so history writes and discard queries are not part of the recorded
        /// duration.
        /// </summary>
        private static void Enviar(MultiConexaoSybase conexao, ClienteAuditoria cliente, RegistroFolhaPonto registro, MetricasEnvio metricas)
        {
            // Called before anything can throw, so every attempt is counted, including ones that
            // fail during serialization.
            metricas.RegistrarInicio();
            Stopwatch cronometro = Stopwatch.StartNew();
            try
            {
                string json = SerializadorAuditoriaFolhaPonto.Serializar(registro);
                RespostaHttp resposta = cliente.Enviar(json);
                cronometro.Stop();
                metricas.RegistrarDuracao(cronometro.ElapsedMilliseconds);
                ProcessarResposta(conexao, registro, resposta, metricas);
            }
            catch (Exception ex)
            {
                // Serialization, network and database exceptions all land here, including any
                // thrown inside ProcessarResposta after a success was recorded. The failure is
                // stored with status 0 and the exception message, and the log call receives a null
                // connection.
                cronometro.Stop();
                metricas.RegistrarFalha();
                HistoricoEnvio.Registrar(conexao, registro.Id(), registro.Sequencia(), 0, ex.Message, false);
                LogAgente.Registrar(Textos.MensagemFalhaEnvioPrefixo() + registro.Id() + Textos.MensagemFalhaEnvioSeparador() + ex.Message, Textos.OrigemLog(), registro.Id(), Textos.CategoriaLog(), (MultiConexaoSybase)null);
            }
        }

        /// <summary>
        /// Checks in a fixed order: communication failure first, then StatusHttp.Sucesso, then
        /// StatusHttp.ErroRecuperavel. Any other status falls to the non-recoverable branch.
        /// </summary>
        private static void ProcessarResposta(MultiConexaoSybase conexao, RegistroFolhaPonto registro, RespostaHttp resposta, MetricasEnvio metricas)
        {
            // No HTTP status exists here, so code 0 is stored with the same overload used for
            // thrown exceptions.
            if (resposta.HouveFalhaComunicacao())
            {
                metricas.RegistrarFalha();
                HistoricoEnvio.Registrar(conexao, registro.Id(), registro.Sequencia(), 0, resposta.MensagemErro(), false);
                return;
            }
            HttpStatusCode status = resposta.StatusCode();
            // The numeric form used in history, e.g. NoContent gives 204.
            int codigo = (int)status;
            if (StatusHttp.Sucesso(status))
            {
                // 204 is counted separately from other success codes. Both cases still write the
                // same history entry and both trigger the admission discards.
                if (status == HttpStatusCode.NoContent)
                {
                    metricas.RegistrarSemConteudo();
                }
                else
                {
                    metricas.RegistrarSucesso();
                }
                HistoricoEnvio.Registrar(conexao, registro.Id(), codigo);
                // Only admission events trigger the cleanup. Employee discards run before document
                // discards, and each one skips itself when its key is missing or no rows match.
                if (EhTipoAdmissao(registro.Tipo()))
                {
                    DescartarPendentesDoEmpregado(conexao, registro, metricas);
                    DescartarPendentesDoDocumento(conexao, registro, metricas);
                }
            }
            else if (StatusHttp.ErroRecuperavel(status))
            {
                // A recoverable error uses the overload that carries the sequence and the false
                // flag, as the communication-failure path does.
                metricas.RegistrarFalha();
                HistoricoEnvio.Registrar(conexao, registro.Id(), registro.Sequencia(), codigo, ObterMensagemErro(resposta), false);
            }
            else
            {
                // Any other status uses the four-argument overload, without the sequence or the
                // flag.
                metricas.RegistrarFalha();
                HistoricoEnvio.Registrar(conexao, registro.Id(), codigo, ObterMensagemErro(resposta));
            }
        }

        private static bool EhTipoAdmissao(string tipo)
        {
            return tipo == Textos.TipoEventoAdmissao();
        }

        /// <summary>
        /// Assembles the SELECT from Textos fragments: TOP 50, the columns, situation value 0,
        /// attempts value 1, the shared conditions, four filter clauses and the ordering. The
        /// filtroEstendido flag is read from configuration and passed only to the second
        /// RegrasConsulta.Filtro call. Each returned row becomes one record through
        /// LeitorRegistroFolhaPonto.Ler, and an empty table yields an empty list.
        /// </summary>
        private static List<RegistroFolhaPonto> ConsultarPendentes(MultiConexaoSybase conexao)
        {
            List<RegistroFolhaPonto> registros = new List<RegistroFolhaPonto>();
            bool filtroEstendido = ConfiguracaoEnvio.UsarFiltroEstendido(conexao);
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.SqlSelectTop()).Append(LimiteRegistros).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlColunas()).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlFromTabela());
            sql.Append(Textos.SqlWhereSituacao()).Append(0).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAndTentativas()).Append(1).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlCondicaoComum());
            sql.Append(Textos.SqlCondicaoComplementar());
            sql.Append(Textos.SqlAnd()).Append(RegrasConsulta.Filtro(Textos.AliasTabela())).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAnd()).Append(RegrasConsulta.Filtro(Textos.AliasTabela(), filtroEstendido)).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAnd()).Append(RegrasConsulta.FiltroAdicional(Textos.AliasTabela())).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAnd()).Append(RegrasLiberacao.Filtro(Textos.AliasTabela())).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlOrdenacao());
            ODBCManager comando = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Textos.NomeTabela()
            };
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    registros.Add(LeitorRegistroFolhaPonto.Ler(linha));
                }
            }
            return registros;
        }

        /// <summary>
        /// Needs CodigoEmpregado. It counts first, so the UPDATE is skipped when nothing matches,
        /// and the metric receives the counted number rather than the rows the update touched. The
        /// message parameter embeds the admission record's Id.
        /// </summary>
        private static void DescartarPendentesDoEmpregado(MultiConexaoSybase conexao, RegistroFolhaPonto registro, MetricasEnvio metricas)
        {
            if (!registro.CodigoEmpregado().HasValue)
            {
                return;
            }

            int quantidade = ContarPendentesDoEmpregado(conexao, registro);
            if (quantidade == 0)
            {
                return;
            }
            // This WHERE clause matches company, employee, the termination event type, attempts
            // value 2 and situation 0. It must stay identical to the one in
            // ContarPendentesDoEmpregado, or the counted number will not describe the updated
            // rows.
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.SqlUpdate());
            sql.Append(Textos.SqlSetSituacao()).Append(4).Append(Textos.SqlVirgula());
            sql.Append(Textos.SqlSetMensagem());
            sql.Append(Textos.SqlWhere());
            sql.Append(Textos.SqlCondicaoEmpresa()).Append(registro.CodigoEmpresa()).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlCondicaoEmpregado()).Append(registro.CodigoEmpregado().Value).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlCondicaoTipoInicio()).Append(Textos.TipoEventoDesligamento()).Append(Textos.SqlCondicaoTipoFim());
            sql.Append(Textos.SqlAndTentativas()).Append(2).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAndSituacao()).Append(0);
            ODBCManager comando = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Textos.NomeTabela()
            };
            comando.AddArgumentsValue(Textos.ParametroMensagem(), Textos.MensagemDescarteEmpregado() + registro.Id() + Textos.MensagemDescarteSufixo());
            ExecutorComando.Executar(conexao, comando);
            metricas.RegistrarDescartadosEmpregado(quantidade);
        }

        /// <summary>
        /// Reads CodigoEmpregado().Value, which throws when it has no value.
        /// DescartarPendentesDoEmpregado checks this before calling.
        /// </summary>
        private static int ContarPendentesDoEmpregado(MultiConexaoSybase conexao, RegistroFolhaPonto registro)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.SqlSelectCount());
            sql.Append(Textos.SqlFromTabela());
            sql.Append(Textos.SqlCondicaoEmpresa()).Append(registro.CodigoEmpresa()).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlCondicaoEmpregado()).Append(registro.CodigoEmpregado().Value).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlCondicaoTipoInicio()).Append(Textos.TipoEventoDesligamento()).Append(Textos.SqlCondicaoTipoFim());
            sql.Append(Textos.SqlAndTentativas()).Append(2).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAndSituacao()).Append(0);
            ODBCManager comando = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Textos.NomeTabela()
            };
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                // An empty result or a NULL first cell counts as 0. Otherwise the first cell is
                // converted, e.g. a cell holding 3 as a long or decimal gives 3.
                return tabela.Rows.Count == 0 || tabela.Rows[0][0] == DBNull.Value ? 0 : Convert.ToInt32(tabela.Rows[0][0]);
            }
        }

        /// <summary>
        /// Uses the same count-then-update pattern, keyed on company and Documento and targeting
        /// the exclusion event type, attempts value 2 and situation 0 or 3. A blank document skips
        /// the whole step.
        /// </summary>
        private static void DescartarPendentesDoDocumento(MultiConexaoSybase conexao, RegistroFolhaPonto registro, MetricasEnvio metricas)
        {
            if (string.IsNullOrWhiteSpace(registro.Documento()))
            {
                return;
            }

            int quantidade = ContarPendentesDoDocumento(conexao, registro);
            if (quantidade == 0)
            {
                return;
            }

            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.SqlUpdate());
            sql.Append(Textos.SqlSetSituacao()).Append(4).Append(Textos.SqlVirgula());
            sql.Append(Textos.SqlSetMensagem());
            sql.Append(Textos.SqlWhere());
            sql.Append(Textos.SqlCondicaoEmpresa()).Append(registro.CodigoEmpresa()).Append(Textos.SqlSeparador());
            // Nothing is appended after this fragment; the document value reaches the statement
            // only through the ParametroDocumento argument added below.
            sql.Append(Textos.SqlCondicaoDocumento());
            sql.Append(Textos.SqlCondicaoTipoInicio()).Append(Textos.TipoEventoExclusao()).Append(Textos.SqlCondicaoTipoFim());
            sql.Append(Textos.SqlAndTentativas()).Append(2).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAndSituacaoIn()).Append(0).Append(Textos.SqlVirgula()).Append(3).Append(Textos.SqlFechaParenteses());
            ODBCManager comando = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Textos.NomeTabela()
            };
            comando.AddArgumentsValue(Textos.ParametroMensagem(), Textos.MensagemDescarteDocumento() + registro.Id() + Textos.MensagemDescarteSufixo());
            comando.AddArgumentsValue(Textos.ParametroDocumento(), registro.Documento());
            ExecutorComando.Executar(conexao, comando);
            metricas.RegistrarDescartadosDocumento(quantidade);
        }

        /// <summary>
        /// Its WHERE clause and document parameter must match DescartarPendentesDoDocumento so the
        /// metric reflects the updated rows.
        /// </summary>
        private static int ContarPendentesDoDocumento(MultiConexaoSybase conexao, RegistroFolhaPonto registro)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.SqlSelectCount());
            sql.Append(Textos.SqlFromTabela());
            sql.Append(Textos.SqlCondicaoEmpresa()).Append(registro.CodigoEmpresa()).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlCondicaoDocumento());
            sql.Append(Textos.SqlCondicaoTipoInicio()).Append(Textos.TipoEventoExclusao()).Append(Textos.SqlCondicaoTipoFim());
            sql.Append(Textos.SqlAndTentativas()).Append(2).Append(Textos.SqlSeparador());
            sql.Append(Textos.SqlAndSituacaoIn()).Append(0).Append(Textos.SqlVirgula()).Append(3).Append(Textos.SqlFechaParenteses());
            ODBCManager comando = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Textos.NomeTabela()
            };
            comando.AddArgumentsValue(Textos.ParametroDocumento(), registro.Documento());
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count == 0 || tabela.Rows[0][0] == DBNull.Value ? 0 : Convert.ToInt32(tabela.Rows[0][0]);
            }
        }

        /// <summary>
        /// Falls back in order: first MensagemErro, then the response body, then PrefixoStatusHttp
        /// plus the numeric code. For example, a 500 response with an empty message and empty body
        /// yields the prefix followed by 500.
        /// </summary>
        private static string ObterMensagemErro(RespostaHttp resposta)
        {
            string mensagem = resposta.MensagemErro();
            if (string.IsNullOrWhiteSpace(mensagem))
            {
                mensagem = resposta.Conteudo();
            }
            if (!string.IsNullOrWhiteSpace(mensagem))
            {
                return mensagem;
            }
            return Textos.PrefixoStatusHttp() + ((int)resposta.StatusCode()).ToString();
        }
    }
}
