using System;
using System.Data;
using System.Threading;
using atendimento.Enums;

namespace 꽷
{
    /// <summary>
    /// Written from its callers (꽇.GrupoExecucaoFilaEnvio in GrupoExecucaoFilaEnvio.cs, the send-queue worker; IntegrationWorkerManager
    /// creates that one as a 꽫.ThreadAcaoBase worker): the base of a worker that sends a queue of transfer
    /// actions. Its pass (NucleoProcessoThread()) runs the subclass's core ProcessarFila() and then pauses: for tempoEsperaRetorno minutes
    /// when the core asked for it (usarTempoEsperaRetorno, set when a send must wait before its next attempt), else
    /// for the job's interval. usarSessaoCompartilhada is the shared-session flag the core hands to its send helpers.
    /// The helpers turn a queue row into its transfer model (CriarAcao(DataRow)), write the model's state
    /// back to the row (AtualizarLinhaAcao(DataRow, model)), handle an action at its tenth attempt (RegistrarErroAcao(DataRow,
    /// model): it is given up with an error, and the queue goes on) and record an action's error
    /// (GravarLogErro(model)). The queue's column names are not known: they are
    /// not in the project, so reading a row fails there.
    /// </summary>
    public abstract class ThreadEnvioFilaTransferencia : global::꽫.ThreadAcaoBase
    {
        /// <summary>The core asked for a pause of tempoEsperaRetorno minutes before the next pass.</summary>
        protected bool usarTempoEsperaRetorno;

        /// <summary>The minutes of that pause.</summary>
        protected int tempoEsperaRetorno;

        /// <summary>The send helpers share one session for the pass.</summary>
        protected bool usarSessaoCompartilhada;

        /// <summary>The queue's pass: sends what is pending and returns the last row's result.</summary>
        protected abstract GeneralReturns ProcessarFila();

        protected override GeneralReturns NucleoProcessoThread()
        {
            GeneralReturns retorno = this.ProcessarFila();
            this.Aguardar();
            return retorno;
        }

        protected override void Aguardar()
        {
            this.ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            if (this.Argumento.Parado())
            {
                return;
            }
            TimeSpan intervalo = this.usarTempoEsperaRetorno ? TimeSpan.FromMinutes(this.tempoEsperaRetorno) : TimeSpan.FromMinutes(this.Argumento.IdGrupoExecucao());
            this.usarTempoEsperaRetorno = false;
            this.Argumento.DefinirParado(this.Argumento.Cancelamento().Token.WaitHandle.WaitOne(intervalo));
            this.ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
        }

        protected override void AguardarQuandoMono()
        {
            long limite = global::꽀.DadosSessaoServico.TempoEsperaMono;
            long segundos = 0L;
            while (segundos < limite && !this.Argumento.Parado() && this.AguardarSleep)
            {
                segundos++;
                Thread.Sleep(1000);
            }
        }

        /// <summary>The transfer model of a queue row: its action code, clause, type and attempts.</summary>
        protected DadosAcaoOnvioServico CriarAcao(DataRow linha)
        {
            DadosAcaoOnvioServico modelo = new DadosAcaoOnvioServico();
            global::꽀.DadosAcaoServico acao = modelo;
            acao.DefinirCodigoAcao(Convert.ToInt64(linha[Texto(0)]));
            acao.DefinirClausula(linha[Texto(1)].ToString());
            acao.DefinirTipoAcao((ActionType)Convert.ToInt32(linha[Texto(2)]));
            acao.DefinirTentativas(Convert.ToInt64(linha[Texto(3)]));
            return modelo;
        }

        /// <summary>Writes the model's attempts and error back to its row.</summary>
        protected void AtualizarLinhaAcao(DataRow linha, DadosAcaoOnvioServico modelo)
        {
            linha[Texto(3)] = ((global::꽀.DadosAcaoServico)modelo).Tentativas();
            linha[Texto(5)] = ((global::꽀.DadosAcaoServico)modelo).Erro();
        }

        /// <summary>
        /// An action at its tenth attempt is given up: the row becomes an error and its error is
        /// recorded; the queue goes on (Success).
        /// </summary>
        protected GeneralReturns RegistrarErroAcao(DataRow linha, DadosAcaoOnvioServico modelo)
        {
            linha[Texto(4)] = ActionStatus.Error;
            this.GravarLogErro(modelo);
            return GeneralReturns.Success;
        }

        /// <summary>Records the action's error in the group's log.</summary>
        protected void GravarLogErro(DadosAcaoOnvioServico modelo)
        {
            this.LogGeral.GravarLog(((global::꽀.DadosAcaoServico)modelo).Erro(), 1L, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.ThreadEnvioFilaTransferencia: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
