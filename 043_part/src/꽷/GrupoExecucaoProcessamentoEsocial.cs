using System;
using System.Threading;
using atendimento.Enums;

namespace 꽷
{
    /// <summary>
    /// Grupo de execução que roda periodicamente o processamento do eSocial quando não houver impedimento.
    /// </summary>
    public class GrupoExecucaoProcessamentoEsocial : global::꽫.ThreadAcaoBase
    {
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

                    꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
                }
            }
            catch (Exception ex)
            {
                꽰꽁.GravarLog(a.gv.꽹꽐() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
            finally
            {
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)꽰꼸).Desconectar();
                꽰꼛.DefinirIntegracaoEnviada(false);
            }
        }

        protected override GeneralReturns 꼻()
        {
            GeneralReturns resultado = GeneralReturns.Success;
            try
            {
                꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
                // When this check is positive the cycle does no processing and only pauses, still
                // reporting success.
                if (global::Atendimento.FiltrosSql.DeveIgnorarIngestao(꽰꼸))
                {
                    this.꼨();
                    return resultado;
                }

                // Runs the processing only when the check above is negative.
                global::Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiIngestaoProcessamento.Processar(꽰꼸);
            }
            catch (Exception ex)
            {
                // A failed cycle is logged and marked with error without ending the loop.
                resultado = GeneralReturns.Error;
                this.꽀(a.gv.꽹꼾() + ex.Message);
                꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
            }

            // Pause after each cycle; the early return above pauses on its own path, so a skipped
            // cycle is never paused twice.
            this.꼨();
            return resultado;
        }

        protected override void 꼨()
        {
            꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            if (꽰꼛.Parado())
            {
                return;
            }

            TimeSpan intervalo = TimeSpan.FromMinutes(꽰꼛.IdGrupoExecucao());
            // Cancellation wakes the wait at once, so a stop takes effect without waiting out the
            // full interval.
            꽰꼛.DefinirParado(꽰꼛.Cancelamento().Token.WaitHandle.WaitOne(intervalo));
            꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
        }

        protected override void 꽒()
        {
            long limite = global::꽀.DadosSessaoServico.TempoEsperaMono;
            long segundos = 0L;
            // One-second polling bounds how long a stop request waits to be seen, to about a
            // second.
            while (segundos < limite && !꽰꼛.Parado() && 꽰꼭)
            {
                segundos++;
                Thread.Sleep(1000);
            }
        }
    }
}
