/*
 * Runs the termination load in a background loop. ProcessoThread connects and initializes, then
 * calls NucleoProcessoThread once when ControleFalha is true, or repeatedly until Parado. Each
 * cycle runs the preparation step and then CargaDesligamentoEsocial.Executar on the shared
 * Conexao. Every cycle ends in Aguardar, which waits on the cancellation token and stores whether
 * it was signalled.
 */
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
        protected override void ProcessoThread()
        {
            try
            {
                // If the connection fails nothing runs, but the finally block still calls
                // Desconectar and resets the integration flag.
                if (ConectarBanco())
                {
                    this.Inicializa();
                    if (Argumento.ControleFalha())
                    {
                        this.NucleoProcessoThread();
                    }
                    else
                    {
                        while (!Argumento.Parado())
                        {
                            this.NucleoProcessoThread();
                        }
                    }

                    ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
                }
            }
            catch (Exception ex)
            {
                // Logs failures at loop level. Failures inside a cycle are caught in
                // NucleoProcessoThread and do not reach this handler.
                LogGeral.GravarLog(a.gv.꽹꽢() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
            finally
            {
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)Conexao).Desconectar();
                Argumento.DefinirIntegracaoEnviada(false);
            }
        }

        protected override GeneralReturns NucleoProcessoThread()
        {
            GeneralReturns resultado = GeneralReturns.Success;
            try
            {
                ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
                // Preparation runs before the load in every cycle, so an exception from it skips
                // the load for that cycle.
                global::꽫.PreparacaoCargaDesligamentoEsocial.꽀(Conexao);
                global::꽫.CargaDesligamentoEsocial.Executar(Conexao);
            }
            catch (Exception ex)
            {
                resultado = GeneralReturns.Error;
                this.GravarLog(a.gv.꽹꾋() + ex.Message);
                ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
            }

            // Reached on both success and error, so a failing cycle still waits a full interval
            // before retrying.
            this.Aguardar();
            return resultado;
        }

        protected override void Aguardar()
        {
            ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            if (Argumento.Parado())
            {
                return;
            }

            // IdGrupoExecucao is read as minutes, so a value of 10 waits up to 10 minutes.
            TimeSpan intervalo = TimeSpan.FromMinutes(Argumento.IdGrupoExecucao());
            // WaitOne returns true when the token is cancelled during the wait and false on
            // timeout. Cancellation therefore sets Parado and ends the loop in ProcessoThread.
            Argumento.DefinirParado(Argumento.Cancelamento().Token.WaitHandle.WaitOne(intervalo));
            ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
        }

        protected override void AguardarQuandoMono()
        {
            long limite = global::꽀.DadosSessaoServico.TempoEsperaMono;
            long segundos = 0L;
            // Polls once a second. With a limit of 30 it returns after about 30 seconds, or sooner
            // when stopped or when AguardarSleep is false.
            while (segundos < limite && !Argumento.Parado() && AguardarSleep)
            {
                segundos++;
                Thread.Sleep(1000);
            }
        }
    }
}
