using atendimento.AtendimentoOnvio.Base;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// Base of the URL-short workers (the window's ThreadAcaoOnvioAssincrono): the integration
    /// worker 꽇.ThreadAcaoOnvioServico that runs its registered processor and client over the group's pending
    /// actions, under the names these callers use. It runs while IsEnabled says its robot may work
    /// (꽷.IntegrationWorker's pre-check); the pending query is the worker's, narrowed by the subclass.
    /// </summary>
    public abstract class UrlShortControlWorkMode : 꽇.ThreadAcaoOnvioServico
    {
        protected MultiConexaoSybase _sybaseConnection
        {
            get { return this.Conexao; }
        }

        /// <summary>The robot the worker's posts go out with (its account and the office's modules).</summary>
        protected ParameterWebhookRobot _parameters
        {
            get { return ParameterWebhookRobot.Carregar(this.Conexao, new 꼻.ListaContasIntegracao().꽒()); }
        }

        protected void SetServices(CPServices pServices)
        {
            this.DefinirProcessarAcao(pServices);
        }

        protected void SetUrlShort(AbstractURLShort pUrlShort)
        {
            this.DefinirClienteServico(pUrlShort);
        }

        protected override bool VerificaThreadPodeLogar()
        {
            return this.IsEnabled();
        }

        protected abstract bool IsEnabled();

        /// <summary>Whether a post needs no check of pending records before it is sent.</summary>
        protected abstract bool DontVerifyPending(AbstractPostInClearDatabase pInClearDatabase);

        protected override ODBCManager SelectAcoes(int parametro, long identificador = 0)
        {
            return this.GetPendingQuery(parametro, identificador);
        }

        protected virtual ODBCManager GetPendingQuery(int pKeyCursoParalelo, long pSequenciaAq = 0L)
        {
            return base.SelectAcoes(pKeyCursoParalelo, pSequenciaAq);
        }

        protected ODBCManager GetPendingQuery(int pKeyCursoParalelo, ActionStatus[] pStatus, string pFilter, long pSequenciaAq)
        {
            return this.SelectAcoes(pKeyCursoParalelo, pStatus, pFilter, pSequenciaAq);
        }
    }
}
