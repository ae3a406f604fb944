/*
 * Runs a background polling loop that wakes every minute and starts a full cycle only once the
 * configured interval has passed. Each cycle reopens the shared Sybase connection if it is closed
 * and asks the database whether anything is pending. If so, it runs five LicitaNet sync steps on
 * one routine object, always in this order: reporters, protocols, responses, certificates,
 * positions. Each step runs in its own try, so one failing step is logged and the next still runs.
 * The connection is closed in a finally block after every iteration, so each cycle connects anew.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Credenciais;
using Nucleo;
using Recursos;

namespace WatchdogMonitorServicoDominioHost
{
    #region MonitorLicitaNet
    public class MonitorLicitaNet
    {
        /// <summary>
        /// Intervalo padrao, em minutos, entre ciclos de processamento
        /// </summary>
        private const int INTERVALO_PADRAO_MINUTOS = 60;

        /// <summary>
        /// Cancellation token source para sinalizar shutdown
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Conexão com o banco de dados
        /// </summary>
        private readonly MultiConexaoSybase _objConexao;

        /// <summary>
        /// Controla se o loop deve continuar executando
        /// </summary>
        private readonly bool _bRunning;

        #region Construtores

        /// <summary>
        /// The caller owns the token source and cancels it to stop the loop. Passing a connection
        /// replaces the default one built from the configured DSN and credentials. When
        /// bContinuarExecucao is false, the loop runs a single iteration and stops.
        /// </summary>
        public MonitorLicitaNet(CancellationTokenSource cancellationTokenSource, MultiConexaoSybase objConexao = null, bool bContinuarExecucao = true)
        {
            // Debug output is flushed on every write, so trace lines are not lost if the process
            // stops.
            Debug.AutoFlush = true;
            _cancellationTokenSource = cancellationTokenSource;
            _objConexao = objConexao ?? new MultiConexaoSybase(new ConnectionString(ParametrosConexao.Dsn(), Credenciais.BancoDados.Usuario(), Credenciais.BancoDados.Senha(), Textos.NomeAplicacaoConexao()));
            // Read-only after construction, so single-run or continuous mode is fixed for the
            // lifetime of the instance.
            _bRunning = bContinuarExecucao;
        }

        #endregion
        #region Conectar

        /// <summary>
        /// Conecta no banco de dados.
        /// </summary>
        private bool Conectar()
        {
            // Failures are reported only through the false return; nothing is logged here.
            try
            {
                ((ConexaoDBODBC)_objConexao).Conectar();
                // The data-center flag is copied only after a successful connect, so a failed
                // attempt leaves it unchanged.
                _objConexao.IsDataCenter = App.DataCenter;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
        #region Desconectar

        /// <summary>
        /// Desconecta do banco de dados.
        /// </summary>
        private bool Desconectar()
        {
            try
            {
                ((ConexaoDBODBC)_objConexao).Desconectar();
                return true;
            }
            catch (Exception)
            {
                // As with Conectar, the exception is discarded and only false signals the failure.
                return false;
            }
        }

        #endregion
        #region ExistePendencia

        /// <summary>
        /// Verifica no banco se ha pendencias de envio.
        /// </summary>
        private bool ExistePendencia()
        {
            // Stays false if the query fails or returns no rows, so the cycle is skipped.
            bool retorno = false;
            string sSql = Textos.SqlConsultaPendenciaEai();
            try
            {
                ODBCManager objODBC = new ODBCManager();
                objODBC.CommandModel = sSql;
                objODBC.TableName = Textos.TabelaRastreamentoEai();
                using (DataTable dtResultado = _objConexao.GetDataTable(objODBC, false))
                {
                    // Every row overwrites retorno, so with several rows only the last row's flag
                    // counts.
                    foreach (DataRow drTemporario in dtResultado.Rows)
                    {
                        retorno = Convert.ToBoolean((drTemporario)[Textos.ColunaPendenciaEai()]);
                    }
                }
            }
            catch (Exception Erro)
            {
                // The error is logged and false is returned, so a failed check means no processing
                // in this cycle.
                App.GravaLog(Textos.MsgErroConsultaPendencia() + Erro.Message, Thread.CurrentThread.Name, Textos.OrigemConsultaPendencia(), Textos.TipoLogErro(), _objConexao);
            }
            return retorno;
        }

        #endregion
        #region Executar

        /// <summary>
        /// Loop principal de execução do serviço.
        /// </summary>
        public void Executar(object StateInfo)
        {
            // Momento da última execução do ciclo
            DateTime ultimaExecucao = default(DateTime);

            // Intervalo entre ciclos, em minutos
            int intervaloMinutos = Configuracao.LerInteiro(INTERVALO_PADRAO_MINUTOS, Textos.SecaoConfiguracao(), Textos.ChaveIntervaloMinutos(), 1);

            // Cancellation is checked only here, at the top of each iteration.
            while (!_cancellationTokenSource.Token.IsCancellationRequested)
            {
                try
                {
                    // Sleeping comes first, so even the first cycle starts about one minute after
                    // Executar is called. Thread.Sleep ignores the token, so a shutdown can wait
                    // up to a minute.
                    Thread.Sleep(TimeSpan.FromMinutes(1));

                    // Verifica se passou tempo suficiente desde a última execução
                    if ((DateTime.Now - ultimaExecucao).TotalMinutes < intervaloMinutos)
                    {
                        // This continue still runs the finally block below, so an open connection
                        // is closed even on idle minutes.
                        continue;
                    }
                    // ultimaExecucao starts at DateTime's default value, so the first wake-up
                    // always runs. With a 60-minute interval, the next cycles run on about every
                    // 60th wake-up after that.
                    ultimaExecucao = DateTime.Now;

                    // The reconnect message is logged after Conectar whether or not the connect
                    // succeeded.
                    if (!((ConexaoDBODBC)_objConexao).IsConexaoAberta())
                    {
                        Conectar();
                        App.GravaLog(Textos.MsgConexaoReaberta(), Thread.CurrentThread.Name, Textos.OrigemConexao(), Textos.TipoLogInformacao(), _objConexao);
                    }

                    if (ExistePendencia())
                    {
                        App.GravaLog(Textos.MsgInicioProcessamento(), Thread.CurrentThread.Name, Textos.OrigemInicioProcessamento(), Textos.TipoLogInformacao(), _objConexao);

                        // A new routine is created each cycle over the same shared connection.
                        Rotina_Envia_Orquestrador rotina = new Rotina_Envia_Orquestrador(_objConexao);

                        try
                        {
                            rotina.ProcessarReportersLicitaNet();
                        }
                        catch (Exception exIssues)
                        {
                            App.GravaLog(Textos.MsgErroReporters() + exIssues.Message, Thread.CurrentThread.Name, Textos.OrigemReporters(), Textos.TipoLogErro(), _objConexao);
                        }

                        try
                        {
                            rotina.ProcessarProtocolosPendentesLicitaNet();
                        }
                        catch (Exception exSyncProtocolsLicitaNet)
                        {
                            App.GravaLog(Textos.MsgErroProtocolos() + exSyncProtocolsLicitaNet.Message, Thread.CurrentThread.Name, Textos.OrigemProtocolos(), Textos.TipoLogErro(), _objConexao);
                        }

                        try
                        {
                            rotina.ProcessarResponsesPendentesLicitaNet();
                        }
                        catch (Exception exSyncResponsesLicitaNet)
                        {
                            App.GravaLog(Textos.MsgErroResponses() + exSyncResponsesLicitaNet.Message, Thread.CurrentThread.Name, Textos.OrigemResponses(), Textos.TipoLogErro(), _objConexao);
                        }

                        try
                        {
                            rotina.ProcessarCertidoesPendentesLicitaNet();
                        }
                        catch (Exception exSyncCertidoesLicitaNet)
                        {
                            App.GravaLog(Textos.MsgErroCertidoes() + exSyncCertidoesLicitaNet.Message, Thread.CurrentThread.Name, Textos.OrigemCertidoes(), Textos.TipoLogErro(), _objConexao);
                        }

                        try
                        {
                            rotina.ProcessarPositionsPendentesLicitaNet();
                        }
                        catch (Exception exSyncPositionsLicitaNet)
                        {
                            App.GravaLog(Textos.MsgErroPositions() + exSyncPositionsLicitaNet.Message, Thread.CurrentThread.Name, Textos.OrigemPositions(), Textos.TipoLogErro(), _objConexao);
                        }

                        // This end message is written even if some or all of the steps above
                        // failed.
                        App.GravaLog(Textos.MsgFimProcessamento(), Thread.CurrentThread.Name, Textos.OrigemFimProcessamento(), Textos.TipoLogInformacao(), _objConexao);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Logged as information only; the token check at the top of the loop decides
                    // whether to stop.
                    App.GravaLog(Textos.MsgCancelamento(), Thread.CurrentThread.Name, Textos.OrigemCancelamento(), Textos.TipoLogInformacao(), _objConexao);
                }
                catch (Exception Ex)
                {
                    gravarLog(Ex);
                    // This continue skips the single-run check below, so after an unexpected error
                    // the loop goes on even when bContinuarExecucao is false.
                    continue;
                }
                finally
                {
                    // Fecha a conexão ao final de cada ciclo
                    if (((ConexaoDBODBC)_objConexao).IsConexaoAberta())
                    {
                        App.GravaLog(Textos.MsgFechandoConexao(), Thread.CurrentThread.Name, Textos.OrigemFechandoConexao(), Textos.TipoLogInformacao(), _objConexao);
                        // The log entry is written through the connection before Desconectar
                        // closes it.
                        Desconectar();
                    }
                }

                if (!_bRunning)
                {
                    // Only reached when the iteration ended without an unexpected exception.
                    break;
                }
            }
        }

        #endregion
        #region gravarLog

        /// <summary>
        /// Grava log de erro.
        /// </summary>
        private void gravarLog(Exception Ex)
        {
            try
            {
                // Joins the message, the exception text and the stack trace, each on its own line.
                // Any failure while logging is swallowed so the loop keeps running.
                App.GravaLog(Textos.MsgErroGeral() + Environment.NewLine + Ex.Message + Environment.NewLine + Ex.StackTrace, Thread.CurrentThread.Name, Textos.OrigemErroGeral(), Textos.TipoLogInformacao(), _objConexao);
            }
            catch
            {
                // Ignora erros de log para não interromper o serviço
            }
        }

        #endregion
    }
    #endregion
}
