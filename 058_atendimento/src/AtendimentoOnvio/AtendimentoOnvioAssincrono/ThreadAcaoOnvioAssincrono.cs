/*
 * Specializes the Onvio action thread for asynchronous sending by installing the async processing
 * and request-control objects and reading actions in both Pending and PendingQuery status. An
 * accepted insert on a table flagged ibEnvioAssincrono is not finished at once: it is parked as
 * PendingQuery with AbortRequestDontVerifyRetry. On a later pass, validarRetorno sends that
 * PendingQuery action to validarRetornoConsulta, which writes Success into the row's STATUS. Every
 * other action uses the base validation.
 */
using atendimento.Enums;
using System.Data;

namespace atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono
{
    public class ThreadAcaoOnvioAssincrono : ThreadAcaoOnvio
    {
        public ThreadAcaoOnvioAssincrono() : base()
        {
            iProcessarAcao = new ProcessarAcaoOnvioAssincrono();
            iControleRequisicao = new ControleRequisicaoOnvioAssincrono();
        }

        protected override string getSelectAcoes(int aiTipoProcessamento, long alCodigoAcaoLimitador = 0)
        {
            // PendingQuery rows are read together with new Pending ones, so a later pass picks up
            // the asynchronous inserts parked by getStatusRetornoValido.
            return getSelectAcoes(aiTipoProcessamento, new ActionStatus[] { ActionStatus.Pending, ActionStatus.PendingQuery }, " ORDER BY ORDEM, STATUS DESC, ORIGEM_ACAO DESC, CODIGO", alCodigoAcaoLimitador);
        }

        protected override ActionStatus getStatusRetornoValido(out GeneralReturns alRetorno, DadosAcaoOnvio aDadosAcaoOnvio)
        {
            // Only inserts on asynchronous tables wait for a follow-up query. Updates, deletes and
            // synchronous tables end as Success at once.
            if (aDadosAcaoOnvio.iDadosTabela.ibEnvioAssincrono && aDadosAcaoOnvio.ilAcao == ActionType.Insert)
            {
                alRetorno = GeneralReturns.AbortRequestDontVerifyRetry;
                return ActionStatus.PendingQuery;
            }
            else
            {
                alRetorno = GeneralReturns.Success;
                return ActionStatus.Success;
            }
        }

        protected override GeneralReturns validarRetorno(DadosAcaoOnvio aDadosAcaoOnvio, DataRow lDataRow, int aiTipoProcessamento, bool abEmpresaHabilitada)
        {
            if (aDadosAcaoOnvio.ilStatus == ActionStatus.PendingQuery && aDadosAcaoOnvio.iDadosTabela.ibEnvioAssincrono)
            {
                return validarRetornoConsulta(aDadosAcaoOnvio, lDataRow, aiTipoProcessamento, abEmpresaHabilitada);
            }
            return base.validarRetorno(aDadosAcaoOnvio, lDataRow, aiTipoProcessamento, abEmpresaHabilitada);
        }

        private GeneralReturns validarRetornoConsulta(DadosAcaoOnvio aDadosAcaoOnvio, DataRow lDataRow, int aiTipoProcessamento, bool abEmpresaHabilitada)
        {
            // This changes only the in-memory row. Saving the new STATUS is left to the caller
            // that owns lDataRow.
            lDataRow["STATUS"] = ActionStatus.Success;
            return GeneralReturns.Success;
        }
    }
}
