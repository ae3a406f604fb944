using System;
using System.Threading;
using atendimento.Enums;

namespace 꽷
{
    /// <summary>
    /// Grupo de execução que roda periodicamente a carga de desligamento do eSocial.
    /// </summary>
    public class GrupoExecucaoCargaDesligamentoEsocial : global::꽫.ThreadAcaoBase
    {
        /// <summary>
        /// Single-shot mode runs one cycle; otherwise cycles repeat until the stop check reports
        /// true.
        /// </summary>
        protected override void 꽀()
        {
            try
            {
                if (꾉())
                {
                    this.꽫();
                    if (꽰꼛.ControleFalha())
                    {
                        this.꼻();
                    }
                    else
                    {
                        while (!꽰꼛.Parado())
                        {
                            this.꼻();
                        }
                    }

                    // Stopped is reported only after a normal exit from the loop, not after an
                    // exception.
                    꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
                }
            }
            catch (Exception ex)
            {
                // Any escaping exception is logged with its message and ends the group.
                꽰꽁.GravarLog(a.gv.꽹꽢() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
            finally
            {
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꽰꼸).Desconectar();
                // Disconnection and resetting the flag happen on every exit path, errors included.
                꽰꼛.DefinirIntegracaoEnviada(false);
            }
        }

        protected override GeneralReturns 꼻()
        {
            GeneralReturns resultado = GeneralReturns.Success;
            try
            {
                꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
                // This call runs before the load on each cycle, on the same connection.
                global::꽫.PreparacaoCargaDesligamentoEsocial.꽀(꽰꼸);
                global::꽫.CargaDesligamentoEsocial.Executar(꽰꼸);
            }
            catch (Exception ex)
            {
                // A failed cycle is logged and marked with error, and the loop continues at the
                // next cycle.
                resultado = GeneralReturns.Error;
                this.꽀(a.gv.꽹꾋() + ex.Message);
                꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
            }

            // The pause follows every cycle, whether it succeeded or failed.
            this.꼨();
            return resultado;
        }

        protected override void 꼨()
        {
            꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            // Skips the wait when a stop has already been requested.
            if (꽰꼛.Parado())
            {
                return;
            }

            TimeSpan intervalo = TimeSpan.FromMinutes(꽰꼛.IdGrupoExecucao());
            // Waits for the configured minutes or until the token is cancelled; the wait result is
            // stored, true meaning cancelled.
            꽰꼛.DefinirParado(꽰꼛.Cancelamento().Token.WaitHandle.WaitOne(intervalo));
            꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
        }

        protected override void 꽒()
        {
            long limite = global::꽀.DadosSessaoServico.TempoEsperaMono;
            long segundos = 0L;
            // Polls once per second, up to the limit, ending early on a stop request or when the
            // flag turns false.
            while (segundos < limite && !꽰꼛.Parado() && 꽰꼭)
            {
                segundos++;
                Thread.Sleep(1000);
            }
        }
    }
}
