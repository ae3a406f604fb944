/*
 * Work-mode controller for cost events that wires CPServicesEventsSend and
 * URLShortDatabase_EventsSend as its service and request core. It delegates the pending check to
 * ClearDatabaseCore, follows its parameters for enablement, and selects posts in Pending or
 * PendingQuery status.
 */
using atendimento.Enums;
using ConexoesDBODBC.Util;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Custos.Banco;

namespace atendimento.AtendimentoOnvio.TAP
{
    public class UrlShortControl : UrlShortControlWorkMode
    {
        public UrlShortControl()
        {
            SetServices(new CPServicesEventsSend());
            SetUrlShort(new URLShortDatabase_EventsSend());
        }

        protected override bool DontVerifyPending(AbstractPostInClearDatabase pInClearDatabase)
        {
            ClearDatabaseCore clearDatabaseCore = new ClearDatabaseCore(_sybaseConnection);

            return clearDatabaseCore.DontVerifyPending(pInClearDatabase);
        }

        protected override bool IsEnabled()
        {
            return _parameters.Enabled();
        }

        /// <summary>
        /// Passes both statuses and the pending filter to the inherited overload; pSequenciaAq
        /// defaults to 0.
        /// </summary>
        protected override ODBCManager GetPendingQuery(int pKeyCursoParalelo, long pSequenciaAq = 0L)
        {
            return GetPendingQuery(pKeyCursoParalelo, new ActionStatus[] { ActionStatus.Pending, ActionStatus.PendingQuery }, StringsValue._strPendingFilter, pSequenciaAq);
        }
    }
}
