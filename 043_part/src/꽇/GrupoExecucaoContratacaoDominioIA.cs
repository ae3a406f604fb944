using System;
using atendimento.Enums;

namespace 꽇
{
    /// <summary>
    /// The worker IntegrationWorkerManager creates for the ContratacaoDominioIA group: each pass runs
    /// the group's component, the entitlement action TorreTro.Acoes.DominioVigenciaAcao (it marks the
    /// ContratacaoDominioIA table, asks the entitlement service and writes the answer to the control
    /// table), on the worker's connection, with the worker as its log (IHelper) and its interval
    /// (IConfiguracaoAcao, minutes, stretched by the action after consecutive failures). Between passes
    /// a multi-user worker sleeps that interval (a stop wakes it); a mono-user one hands its turn back.
    /// </summary>
    public class GrupoExecucaoContratacaoDominioIA : 꽷.IntegrationWorker, atendimento.Domain.IHelper, TorreTro.Acoes.IConfiguracaoAcao
    {
        private readonly TorreTro.Acoes.DominioVigenciaAcao acao = new TorreTro.Acoes.DominioVigenciaAcao();
        private int intervalo = 60;

        protected override GeneralReturns NucleoProcessoThread()
        {
            GeneralReturns resultado = this.VerificaVersaoCorreta() ? this.acao.Executar(this.Conexao, this, this) : GeneralReturns.None;
            if (!this.Argumento.ControleFalha())
            {
                this.Argumento.DefinirParado(this.Argumento.Cancelamento().Token.WaitHandle.WaitOne(TimeSpan.FromMinutes(this.intervalo)));
            }
            return resultado;
        }

        public void MarcarTransferencia(TransferTables tabela) { this.LogGeral.DefinirTabela(tabela); }

        public void RegistrarLog(string mensagem, long tipo, long codigo, SolutionCodes solucao) { this.LogGeral.GravarLog(mensagem, tipo, codigo, solucao); }

        public int ObterIntervalo() { return this.intervalo; }

        public void DefinirIntervalo(int intervalo) { this.intervalo = intervalo; }
    }
}
