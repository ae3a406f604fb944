/*
 * Runs an eSocial integration worker thread. A subclass hook first fills ParametrosESocial. The
 * thread then opens the base connection, initializes, and opens a second Sybase connection whose
 * group name is read from those parameters. It then repeats a processing pass followed by a timed
 * wait until Argument reports a stop; in failure-control mode it runs one pass only. Each pass
 * builds a processor over both connections and the shared parameters. The finally block closes the
 * connections and clears the integration-sent flag on every exit path.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using System;

namespace 꽇
{
    public class ESocialThreadServico : 꽷.IntegrationWorker
    {
        #region Campos (fields) e Propriedades (properties)

        /// <summary>
        /// Created only by ConectarBanco, so it stays null if the thread fails before that point,
        /// which is why finally checks it before closing.
        /// </summary>
        public MultiConexaoSybase ConexaoESocial;
        /// <summary>
        /// Overrides of DefinirParametrosESocial fill this, and ConectarBanco reads a value from it
        /// to build the group connection name, so it must be set before connecting.
        /// </summary>
        protected 꽫.ConfiguracaoTrabalhadorEsocial ParametrosESocial = new 꽫.ConfiguracaoTrabalhadorEsocial();

        #endregion Campos (fields) e Propriedades (properties)

        #region Métodos (methods)

        /// <summary>
        /// Hook for subclasses to set up the execution group before anything runs. The base does
        /// nothing, so a direct instance runs with ParametrosESocial left at its defaults.
        /// </summary>
        protected virtual void DefinirParametrosESocial(꽀.LogGrupo parametro)
        {
        }

        /// <summary>
        /// Any exception while connecting is logged with its message and turned into false instead
        /// of being thrown, so ProcessoThread takes its logged else branch.
        /// </summary>
        private Boolean ConectarBanco()
        {
            ConexaoESocial = new MultiConexaoSybase();
            try
            {
                ConexaoESocial.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), ((꽫.ThreadAcaoBase)this).NomeConexaoGrupo((Int32)ParametrosESocial.꽀()));
                // The data-center flag from the event-log service is copied onto the new
                // connection.
                ConexaoESocial.IsDataCenter = global::꽀.EventLogServico.DataCenter;

                return true;
            }
            catch (Exception ex)
            {
                LogGeral.GravarLog(a.gv.꽶꼱() + ex.Message, 1L, 0, SolutionCodes.None);

                return false;
            }
        }

        private void FinalizarConexao(MultiConexaoSybase conexao)
        {
            conexao.Desconectar();
        }

        protected override void ProcessoThread()
        {
            try
            {
                // Subclass setup must run before the check below and before the connect, because
                // the connection arguments are read from ParametrosESocial.
                DefinirParametrosESocial(LogGeral);

                // The cast calls the base type's ConectarBanco rather than this class's private
                // one. If it fails, nothing else runs, but finally still performs cleanup.
                if (((꽫.ThreadAcaoBase)this).ConectarBanco())
                {
                    Inicializa();

                    if (ConectarBanco())
                    {
                        // When ControleFalha is true, exactly one pass runs, and that pass still
                        // includes the wait. Otherwise passes repeat until Parado reports a stop.
                        if (Argumento.ControleFalha())
                        {
                            NucleoProcessoThread();
                        }
                        else
                        {
                            while (true)
                            {
                                // The stop flag is checked before each pass. A stop requested
                                // during a wait makes Aguardar return early, and the stop is then
                                // caught here.
                                if (Argumento.Parado())
                                {
                                    LogGeral.GravarLog(a.gv.꽶꾊(), 1L, 0, SolutionCodes.None);

                                    break;
                                }
                                else
                                {
                                    NucleoProcessoThread();
                                }
                            }
                        }
                    }
                    else
                    {
                        LogGeral.GravarLog(a.gv.꽶꽟(), 1L, 0, SolutionCodes.None);
                    }

                    // Reached after the loop ends and also when the second connection failed, so
                    // the group is marked Stopped in both cases.
                    ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);

                    FinalizarConexao(Conexao);
                    FinalizarConexao(ConexaoESocial);
                }
            }
            catch (Exception ex)
            {
                LogGeral.GravarLog(a.gv.꽶꽌() + ex.Message, 1L, 0, SolutionCodes.None);
            }
            finally
            {
                FinalizarConexao(Conexao);

                if (ConexaoESocial != null)
                    FinalizarConexao(ConexaoESocial);

                // Runs on every exit path, including after a logged exception.
                Argumento.DefinirIntegracaoEnviada(false);
            }
        }

        /// <summary>
        /// The group status is WaitingSleep during the wait and Started afterwards, including when
        /// the wait ends because of a stop.
        /// </summary>
        protected override void Aguardar()
        {
            Int64 innerSleepTimeSec;
            Int64 dummyTimeCounter = 0;

            // The wait length scales with the group id. For example, group 2 with the default 60
            // gives 120 one-second sleeps. The registry is reread on every wait.
            innerSleepTimeSec = Argumento.IdGrupoExecucao() * ObterTempoEspera();

            ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            while (true)
            {
                // A stop ends the wait within about a second and is logged. Reaching the count
                // ends the wait silently.
                if ((dummyTimeCounter >= innerSleepTimeSec) || Argumento.Parado())
                {
                    if (!Argumento.Parado())
                    {
                        break;
                    }
                    else
                    {
                        LogGeral.GravarLog(a.gv.꽶꼫(), 1L, 0, SolutionCodes.None);

                        break;
                    }
                }
                else
                {
                    dummyTimeCounter++;
                    System.Threading.Thread.Sleep(1000);
                }
            }
            ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
        }

        protected override GeneralReturns NucleoProcessoThread()
        {
            // A new processor is built for every pass and shares both connections, the parameters
            // and this worker.
            꽫.ProcessadorEventosEsocial processador = new 꽫.ProcessadorEventosEsocial(ConexaoESocial, Conexao, ParametrosESocial, this);
            processador.꾈();

            // The wait is part of each pass, so the loop in ProcessoThread does not sleep on its
            // own. The method always reports Success.
            Aguardar();

            return GeneralReturns.Success;
        }

        /// <summary>
        /// Reads a per-user registry value. A missing key keeps 60. A missing or unparsable value
        /// throws and is caught, giving 60. A value below 10 also becomes 60: "5" gives 60, while
        /// "30" gives 30.
        /// </summary>
        private Int64 ObterTempoEspera()
        {
            Int64 tempo = 60;

            try
            {
                Microsoft.Win32.RegistryKey chave = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(a.gv.꽶꽤());

                if (chave != null)
                {
                    tempo = Int64.Parse(chave.GetValue(a.gv.꽶꾂()).ToString());

                    if (tempo < 10)
                        tempo = 60;
                }
            }
            catch
            {
                tempo = 60;
            }

            return tempo;
        }

        #endregion Métodos (methods)
    }
}
