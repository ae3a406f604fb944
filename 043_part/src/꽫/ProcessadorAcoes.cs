/*
 * Polls a control row in a loop on its own thread, reads an action code from the row's first
 * column, runs the matching command on the worker manager and writes a new code back so the same
 * command is not run again. Executar owns the whole cycle. It keeps one database connection in
 * conexao, reconnects when needed and waits five seconds between polls on the shared cancellation
 * token. When a failure escapes the loop, it tries to stop the hosting service. The restart action
 * closes the connection, waits for a time derived from a stored duration and reconnects through
 * AguardarReconexao before the loop goes on.
 */
using System;
using System.Threading;

namespace 꽫
{
    internal class ProcessadorAcoes
    {
        /// <summary>
        /// Action codes stored in the control row. Executar compares them with the code read minus
        /// one, so each case still matches the raw code: for example, code 3 gives index 2, which
        /// is AcaoInterromper - 1.
        /// </summary>
        private const int
            AcaoExecutar = 1,
            AcaoAtualizar = 2,
            AcaoInterromper = 3;
        /// <summary>
        /// Public codes for forcing an execution and for restarting. After either one, Executar
        /// writes 2 back to the row.
        /// </summary>
        public const int
            AcaoForcarExecucao = 4,
            AcaoReiniciar = 5;
        private const int MaximoTentativas = 5;

        /// <summary>
        /// Set only by Aguardar when the cancellation token is signaled. Once it is true, the
        /// polling loop in Executar ends after its current pass.
        /// </summary>
        private bool cancelado;

        private bool Cancelado
        {
            get
            {
                return cancelado;
            }

            set
            {
                cancelado = value;
            }
        }

        /// <summary>
        /// Set true when Executar starts and false after its cleanup, so callers can tell whether
        /// the polling thread is still active.
        /// </summary>
        private bool emExecucao;

        public bool EmExecucao
        {
            get
            {
                return emExecucao;
            }

            set
            {
                emExecucao = value;
            }
        }

        /// <summary>
        /// Worker manager received through the state argument of Executar. Every action is carried
        /// out on it.
        /// </summary>
        private 꽀.IntegrationWorkerManager orquestrador;
        /// <summary>
        /// Current connection. Null means Executar must connect before the next poll. Conectar
        /// replaces it with a new object on each call.
        /// </summary>
        private ConexoesDBODBC.Sybase.MultiConexaoSybase conexao;
        /// <summary>
        /// Supplied by the creator. Its wait handle paces the polling loop and ends the loop when
        /// signaled.
        /// </summary>
        private CancellationTokenSource cancelamento;

        public ProcessadorAcoes(CancellationTokenSource cancelamento)
        {
            this.cancelamento = cancelamento;
        }

        /// <summary>
        /// Thread entry point. estado must be the IntegrationWorkerManager to drive; if it is not,
        /// the cast throws and the outer catch handles it.
        /// </summary>
        public void Executar(object estado)
        {
            this.EmExecucao = true;
            try
            {
                this.orquestrador = (꽀.IntegrationWorkerManager) estado;
                var identificador = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
                this.orquestrador.EnvironmentManager.TryRegister(identificador, Thread.CurrentThread.Name);

                // The polling query is built once and reused for every pass.
                var consulta = global::꽀.SelectsServico.SelectPararServico();
                // Counts consecutive failed connection attempts. A successful pass resets it to
                // zero.
                var tentativas = 0;
                while (!this.Cancelado)
                {
                    bool conectado;
                    try
                    {
                        // Connects only when there is no connection object, so an existing
                        // connection is reused across polls.
                        if (this.conexao == null)
                        {
                            this.Conectar();
                        }

                        conectado = true;
                        tentativas = 0;
                    }
                    catch (Exception)
                    {
                        // Drops the failed object so the next pass reconnects from scratch. On the
                        // sixth failure in a row the exception is rethrown to the outer catch,
                        // which tries to stop the service. Failed passes still wait in Aguardar,
                        // so attempts are about five seconds apart.
                        this.conexao = null;
                        conectado = false;
                        ++tentativas;
                        if (tentativas > 5)
                        {
                            throw;
                        }
                    }

                    if (conectado)
                    {
                        // Reads the control row into a dataset. The same command object is later
                        // used to write the new code back.
                        ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager();
                        comando.CommandModel = consulta.ToString();
                        comando.TableName = a.gv.꾃꾅();
                        var retorno = 0; //Retorno padrão
                        using (var dados = this.conexao.GetDataSet(comando))
                        {
                            // An empty result means no command is pending, and nothing is written.
                            if (dados.Tables[a.gv.꾃꾅()].Rows.Count > 0)
                            {
                                var acao = Convert.ToInt32(dados.Tables[a.gv.꾃꾅()].Rows[0][0]); // Acao = Rotina
                                // Example: a stored code of 0 gives index -1, which falls to
                                // default and leaves the row unchanged. A stored code of 2 gives
                                // index 1, which runs the update case.
                                var indice = acao - 1; // Converte no Identificador da açao
                                var atualizar = false;
                                switch (indice)
                                {
                                    // Stops the manager and logs before and after. The row is then
                                    // reset to 0.
                                    case AcaoExecutar - 1:
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽃(), Thread.CurrentThread.Name, a.gv.꽩꽬(), a.gv.꽵(), this.conexao);
                                        this.orquestrador.Stop();
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽦(), Thread.CurrentThread.Name, a.gv.꽩꼶(), a.gv.꽵(), this.conexao);
                                        atualizar = true;
                                        break;

                                    // Interrupts the process through the service environment, then
                                    // resets the row to 0.
                                    case AcaoInterromper - 1:
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽎(), Thread.CurrentThread.Name, a.gv.꽩꽝(), a.gv.꽵(), this.conexao);
                                        this.orquestrador.ServiceEnvironment.InterromperProcesso();
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽼(), Thread.CurrentThread.Name, a.gv.꽩꽠(), a.gv.꽵(), this.conexao);
                                        atualizar = true;
                                        break;

                                    // Reinitializes the manager on the current connection. The
                                    // forced update on OnvioMessenger runs only outside the data
                                    // center, when that messenger exists and
                                    // SituacaoPermiteExecucao allows it. The row is then reset to
                                    // 0.
                                    case AcaoAtualizar - 1:
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽵(), Thread.CurrentThread.Name, a.gv.꽩꼯(), a.gv.꽵(), this.conexao);
                                        this.orquestrador.Initialize(this.conexao);
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꼹(), Thread.CurrentThread.Name, a.gv.꽩꽂(), a.gv.꽵(), this.conexao);
                                        if (!global::꽀.EventLogServico.DataCenter && this.orquestrador.OnvioMessenger != null && this.SituacaoPermiteExecucao())
                                        {
                                            this.orquestrador.OnvioMessenger.ForcarAtualizacao();
                                        }

                                        atualizar = true;
                                        break;

                                    // Stops the manager like the first case but writes 2. The next
                                    // poll, about five seconds later, reads code 2, runs the
                                    // update case and then writes 0.
                                    case AcaoForcarExecucao - 1:
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꼺(), Thread.CurrentThread.Name, a.gv.꽩꽭(), a.gv.꽵(), this.conexao);
                                        this.orquestrador.Stop();
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꼥(), Thread.CurrentThread.Name, a.gv.꼠꼦(), a.gv.꽵(), this.conexao);
                                        atualizar = true;
                                        retorno = 2;
                                        break;

                                    // Restart: stops the manager, writes 0 while still connected,
                                    // closes the connection, waits and reconnects, then writes 2
                                    // so that a later poll runs the update case. atualizar stays
                                    // false because this case does both writes itself. If
                                    // reconnection fails, AguardarReconexao throws and the outer
                                    // catch takes over.
                                    case AcaoReiniciar - 1:
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽆(), Thread.CurrentThread.Name, a.gv.꾒(), a.gv.꽵(), this.conexao);
                                        this.orquestrador.Stop();
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽦(), Thread.CurrentThread.Name, a.gv.꼠꽏(), a.gv.꽵(), this.conexao);
                                        var duracao = this.ObterDuracaoExecucao();
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꾑(), Thread.CurrentThread.Name, a.gv.꼠꼱(), a.gv.꽵(), this.conexao);
                                        // retorno is still 0 here. This write is committed before
                                        // the connection is closed.
                                        dados.Tables[a.gv.꾃꾅()].Rows[0][0] = retorno;
                                        this.conexao.UpdateDataSet(dados, comando);
                                        this.Desconectar();
                                        this.AguardarReconexao(duracao);
                                        global::꽀.EventLogServico.IncluirLog(a.gv.꼠꾊(), Thread.CurrentThread.Name, a.gv.꼠꽟(), a.gv.꽵(), this.conexao);
                                        retorno = 2; // Retorna para o processo normal
                                        dados.Tables[a.gv.꾃꾅()].Rows[0][0] = retorno;
                                        this.conexao.UpdateDataSet(dados, comando);
                                        break;

                                    default:
                                        // Proxima execução será para a mesma opção
                                        atualizar = false;
                                        break;
                                }

                                // One write for each handled action, except restart, which has
                                // already written for itself.
                                if (atualizar)
                                {
                                    dados.Tables[a.gv.꾃꾅()].Rows[0][0] = retorno;
                                    this.conexao.UpdateDataSet(dados, comando);
                                }
                            }
                        }
                    }

                    // Runs after every pass, including failed connection attempts and empty
                    // results.
                    this.Aguardar();
                }
            }
            catch (Exception ex)
            {
                // Any failure that leaves the loop ends polling. This includes the sixth
                // connection failure and a failed reconnection. The error is logged, then the
                // service is stopped, or the process is interrupted when ExecutandoServico is
                // false or PararServico returns false.
                global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽌() + ex.GetType().FullName +a.gv.꼩() + ex.Message, Thread.CurrentThread.Name, a.gv.꼠꼫(), a.gv.꼣(), this.conexao);
                try
                {
                    if (this.orquestrador.ServiceEnvironment.ExecutandoServico)
                    {
                        if (!this.PararServico())
                        {
                            this.orquestrador.ServiceEnvironment.InterromperProcesso();
                        }
                    }
                    else
                    {
                        this.orquestrador.ServiceEnvironment.InterromperProcesso();
                    }
                }
                catch (Exception ex2)
                {
                    // Errors while stopping are only logged. The log pairs the original
                    // exception's type with the new exception's message.
                    global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽤() + ex.GetType().FullName + a.gv.꼩() + ex2.Message, Thread.CurrentThread.Name, a.gv.꼠꾂(), a.gv.꼣(), this.conexao);
                }
            }
            finally
            {
                try
                {
                    // The connection is closed on every exit path. A failure here is logged, so
                    // EmExecucao is still reset afterwards.
                    this.Desconectar();
                }
                catch (Exception ex)
                {
                    global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽖() + ex.GetType().FullName + a.gv.꼩() + ex.Message, Thread.CurrentThread.Name, a.gv.꼠꾔(), a.gv.꼣(), this.conexao);
                }
            }

            this.EmExecucao = false;
        }

        /// <summary>
        /// Waits up to five seconds and returns early when the token is signaled. WaitOne returns
        /// true only in that case, which sets Cancelado and ends the polling loop.
        /// </summary>
        private void Aguardar()
        {
            if (this.Cancelado)
            {
                return;
            }

            var intervalo = TimeSpan.FromSeconds(5);
            this.Cancelado = this.cancelamento.Token.WaitHandle.WaitOne(intervalo);
        }

        /// <summary>
        /// Reads a stored duration with a two-argument query and returns the named column of the
        /// first row. It returns 0 when there is no connection or no row. AguardarReconexao
        /// multiplies the result by 90 to get its wait in seconds.
        /// </summary>
        private long ObterDuracaoExecucao()
        {
            if (this.conexao == null) return 0;
            var consulta = a.gv.꼿();
            ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager();
            comando.CommandModel = consulta;
            comando.TableName = a.gv.꼠꽢();
            comando.AddArgumentsValue(a.gv.꽉(), a.gv.꼠꾋());
            comando.AddArgumentsValue(a.gv.꼼(), a.gv.꼠꽐());
            using (var dados = this.conexao.GetDataSet(comando))
            {
                return dados.Tables[a.gv.꼠꽢()].Rows.Count > 0 ? Convert.ToInt32(dados.Tables[a.gv.꼠꽢()].Rows[0][a.gv.꼪()]) : 0;
            }
        }

        /// <summary>
        /// Waits duracao × 90 seconds, one second at a time, then reconnects. If the first attempt
        /// fails, it retries about every 600 seconds for up to 86400 seconds (24 hours) and then
        /// throws. Example: duracao 10 gives a 900-second, or 15-minute, wait before the first
        /// attempt. A duration of 0 or less skips the wait.
        /// </summary>
        private void AguardarReconexao(long duracao)
        {
            long limite; 
            long segundos = 0; 
            long segundosTotais = 0;
            long intervaloTentativa = 600;
            long limiteTotal = 86400;
            var conectado = false;
            limite = duracao * 90;
            while (true)
            {
                // Thread.Sleep does not watch the token, so this loop stops early only if Aguardar
                // has already set Cancelado.
                if (segundos >= limite || this.Cancelado)
                {
                    break;
                }

                ++segundos;

                System.Threading.Thread.Sleep(1000);
            }

            // When cancelled, nothing is reconnected and no exception is thrown.
            if (!this.Cancelado)
            {
                try
                {
                    this.Conectar();
                    conectado = true;
                }
                catch
                {
                }

                if (!conectado)
                {
                    // The counter resets so the first retry comes about 600 seconds after the
                    // failed attempt. segundosTotais caps the whole retry phase.
                    segundos = 0;
                    while (!conectado)
                    {
                        if (segundosTotais >= limiteTotal || this.Cancelado)
                        {
                            break;
                        }

                        if (segundos >= intervaloTentativa)
                        {
                            segundos = 0;
                            try
                            {
                                this.Conectar();
                                conectado = true;
                            }
                            catch
                            {
                            }
                        }

                        ++segundos;
                        ++segundosTotais;
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                if (!conectado)
                {
                    // Still not connected after the retry phase. The exception leaves the polling
                    // loop in Executar and reaches its outer catch.
                    throw new Exception(a.gv.꼠꼾());
                }
            }
        }

        /// <summary>
        /// True unless VerificacaoVersao.Comparar returns 1 for the current connection. The message
        /// it produces is discarded.
        /// </summary>
        private bool SituacaoPermiteExecucao()
        {
            return new 꽀.VerificacaoVersao(this.conexao).Comparar(false, out string mensagem) != 1;
        }

        /// <summary>
        /// Creates a new connection object on every call and sets the data-center flag before
        /// connecting. A connection failure propagates to the caller.
        /// </summary>
        private void Conectar()
        {
            this.conexao = new ConexoesDBODBC.Sybase.MultiConexaoSybase();
            this.conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
            this.conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꼠꼩());
        }

        /// <summary>
        /// Closes the current connection if there is one. The object stays in conexao.
        /// </summary>
        private void Desconectar()
        {
            if (this.conexao != null)
            {
                this.conexao.Desconectar();
            }
        }

        /// <summary>
        /// Calls Stop on the named service when its refreshed status is Running, then returns true.
        /// Any other status, or an error (which is logged), gives false, so the caller interrupts
        /// the process instead.
        /// </summary>
        private bool PararServico()
        {
            var parado = false;
            try
            {
                var servico = new System.ServiceProcess.ServiceController(a.gv.꽫꽒());
                servico.Refresh();
                if (servico.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    servico.Stop();
                    parado = true;
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼠꼘() + ex.GetType().FullName + a.gv.꼩() + ex.Message, Thread.CurrentThread.Name, a.gv.꼠꼣(), a.gv.꼣(), this.conexao);
            }

            return parado;
        }
    }
}
