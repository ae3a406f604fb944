using System;
using atendimento.AtendimentoOnvio.Base;

namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// One action of a URL-short service as it is posted (the window's DadosAcaoOnvio): the
    /// service's Onvio action (꽷.DadosAcaoOnvioServico) with the address of its record on the platform (its
    /// webhook), the id of the created record, the batch result of an asynchronous post and the
    /// error the platform reported for it.
    /// </summary>
    public class AbstractPost : 꽷.DadosAcaoOnvioServico
    {
        private string dataWebhook;
        private BatchResult batchResult;
        private Guid eventId;
        private Guid userId;

        public string DataWebhook()
        {
            return this.dataWebhook;
        }

        public void SetDataWebhook(string pDataWebhook)
        {
            this.dataWebhook = pDataWebhook;
        }

        public global::atendimento.AtendimentoOnvio.Core.BatchResult BatchResult()
        {
            return this.batchResult;
        }

        public void SetBatchResult(global::atendimento.AtendimentoOnvio.Core.BatchResult pBatchResult)
        {
            this.batchResult = pBatchResult;
        }

        public void SetEventId(Guid pEventId)
        {
            this.eventId = pEventId;
        }

        /// <summary>
        /// Whether the post's record was already created on the platform (it has the record's id),
        /// so its requests update that record.
        /// </summary>
        public bool RequestSucceeded()
        {
            return this.eventId != Guid.Empty;
        }

        /// <summary>The error the platform answered the post with.</summary>
        public void ReportRequestExecution(Webhook_Object pRequestExecution)
        {
            ((global::꽀.DadosAcaoServico)this).DefinirErro(pRequestExecution.error.message);
        }

        public Guid UserId()
        {
            return this.userId;
        }
    }
}
