/*
 * Runs the eSocial processing with the same connect, loop and wait structure as the termination
 * load group, but each cycle calls ApiIngestaoProcessamento.Processar. Before processing, each
 * cycle checks DeveIgnorarIngestao on the shared connection and only waits when that check is
 * true. A cancellation during a wait sets Parado and ends the loop. The finally block always calls
 * Desconectar and resets the integration flag.
 */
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
        protected override void ProcessoThread()
        {
            try
            {
                if (ConectarBanco())
                {
                    this.Inicializa();
                    // True runs a single cycle. Otherwise cycles repeat until Parado is set, which
                    // Aguardar does when the token is cancelled.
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
                LogGeral.GravarLog(a.gv.꽹꽐() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
            finally
            {
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)Conexao).Desconectar();
                // Runs after a failed connection and after an exception as well, so the flag is
                // cleared whenever the thread ends.
                Argumento.DefinirIntegracaoEnviada(false);
            }
        }

        protected override GeneralReturns NucleoProcessoThread()
        {
            GeneralReturns resultado = GeneralReturns.Success;
            try
            {
                ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
                // A skipped cycle still returns Success. Returning right after this wait keeps the
                // Aguardar at the end of the method from running a second time.
                if (global::Atendimento.FiltrosSql.DeveIgnorarIngestao(Conexao))
                {
                    this.Aguardar();
                    return resultado;
                }

                global::Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiIngestaoProcessamento.Processar(Conexao);
            }
            catch (Exception ex)
            {
                resultado = GeneralReturns.Error;
                // The error is logged and the status marked, but the loop carries on after the
                // normal wait.
                this.GravarLog(a.gv.꽹꼾() + ex.Message);
                ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
            }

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

            // Minutes from IdGrupoExecucao, so 15 gives a 15-minute wait unless it is cancelled
            // sooner.
            TimeSpan intervalo = TimeSpan.FromMinutes(Argumento.IdGrupoExecucao());
            // A timeout stores false and a cancellation stores true, so only a signalled token
            // stops the loop from here.
            Argumento.DefinirParado(Argumento.Cancelamento().Token.WaitHandle.WaitOne(intervalo));
            ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
        }

        protected override void AguardarQuandoMono()
        {
            // Upper bound in seconds, since each pass sleeps 1000 ms. A limit of 0 returns at
            // once.
            long limite = global::꽀.DadosSessaoServico.TempoEsperaMono;
            long segundos = 0L;
            while (segundos < limite && !Argumento.Parado() && AguardarSleep)
            {
                segundos++;
                Thread.Sleep(1000);
            }
        }
    }
}
