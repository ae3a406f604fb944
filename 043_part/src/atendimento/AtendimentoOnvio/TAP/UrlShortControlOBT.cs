/*
 * OBT work-mode controller that wires CPServicesOBT and URLShortDatabaseOBT_RobotDelete. Its
 * pending check goes to ControlOBT, which answers true for every post without running a query.
 * Enablement and the pending query (Pending or PendingQuery status with the pending filter) match
 * UrlShortControl.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Custos.Banco;
using AbstractnUrlShortControlWorkMode = atendimento.AtendimentoOnvio.Core.UrlShortControlWorkMode;

namespace atendimento.AtendimentoOnvio.TAP
{
    public class UrlShortControlOBT : AbstractnUrlShortControlWorkMode
    {
        public UrlShortControlOBT()
        {
            SetServices(new CPServicesOBT());
            SetUrlShort(new URLShortDatabaseOBT_RobotDelete());
        }

        protected override bool DontVerifyPending(AbstractPostInClearDatabase pInClearDatabase)
        {
            // A new ControlOBT is built for each call.
            ControlOBT controlOBT = new ControlOBT(_sybaseConnection);

            return controlOBT.DontVerifyPending(pInClearDatabase);
        }

        protected override bool IsEnabled()
        {
            return _parameters.Enabled();
        }

        protected override ODBCManager GetPendingQuery(int pKeyCursoParalelo, long pSequenciaAq = 0L)
        {
            return GetPendingQuery(pKeyCursoParalelo, new ActionStatus[] { ActionStatus.Pending, ActionStatus.PendingQuery }, StringsValue._strPendingFilter, pSequenciaAq);
        }
    }
}
