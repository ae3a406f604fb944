using System;
using System.Collections.Generic;

namespace Transfer
{
    /// <summary>
    /// A row of the publication queue (OnvioPublicationProcessor), written from it: a queued record
    /// (QueueRecord) with its local id, the remote id, delete path and document the server gave it,
    /// its synchronisation, retry counts and dates, the send's answer and limits, and the required
    /// columns it lacked (the Onvio action's missing properties). The answer, transaction and limit
    /// dates are the sender's to fill.
    /// </summary>
    public class PublicationRecord : QueueRecord
    {
        private Guid recordGuid;
        private Guid remoteId;
        private string deletePath = string.Empty;
        private Guid documentId;
        private int order;
        private bool synchronized;
        private int retryCount;
        private int previousRetryCount;
        private DateTime lastSent;
        private DateTime nextAttempt;
        private bool retryLater;
        private Guid transactionId;
        private DateTime? rateLimitDate;
        private int rateLimitAttempts;
        private DateTime? retryAfterDate;
        private int retryAfterAttempts;
        private readonly PublicationResponse response = new PublicationResponse();

        public Guid RecordGuid() { return this.recordGuid; }
        public void SetRecordGuid(Guid value) { this.recordGuid = value; }

        public Guid RemoteId() { return this.remoteId; }
        public void SetRemoteId(Guid value) { this.remoteId = value; }

        public string DeletePath() { return this.deletePath; }
        public void SetDeletePath(string value) { this.deletePath = value; }

        public Guid DocumentId() { return this.documentId; }
        public void SetDocumentId(Guid value) { this.documentId = value; }

        public int Order() { return this.order; }
        public void SetOrder(int value) { this.order = value; }

        public bool IsSynchronized() { return this.synchronized; }
        public void SetSynchronized(bool value) { this.synchronized = value; }

        public int RetryCount() { return this.retryCount; }
        public void SetRetryCount(int value) { this.retryCount = value; }

        public int PreviousRetryCount() { return this.previousRetryCount; }
        public void SetPreviousRetryCount(int value) { this.previousRetryCount = value; }

        public DateTime LastSent() { return this.lastSent; }
        public void SetLastSent(DateTime value) { this.lastSent = value; }

        /// <summary>When the record is due: its next attempt.</summary>
        public DateTime ScheduledFor() { return this.nextAttempt; }
        public void SetNextAttempt(DateTime value) { this.nextAttempt = value; }

        /// <summary>The state text written back with the action.</summary>
        public void SetStatusMessage(string value) { ((global::꽀.DadosAcaoServico)this).DefinirSituacao(value); }

        public bool RetryLater() { return this.retryLater; }
        public void SetRetryLater(bool value) { this.retryLater = value; }

        public Guid TransactionId() { return this.transactionId; }
        public DateTime? RateLimitDate() { return this.rateLimitDate; }
        public int RateLimitAttempts() { return this.rateLimitAttempts; }
        public DateTime? RetryAfterDate() { return this.retryAfterDate; }
        public int RetryAfterAttempts() { return this.retryAfterAttempts; }
        public PublicationResponse Response() { return this.response; }

        /// <summary>The required columns the send found empty (none until a send reports them).</summary>
        public IEnumerable<Dependency> Dependencies()
        {
            List<Dependency> dependencies = new List<Dependency>();
            List<global::꽀.DadosColunaServico> missing = ((꽷.DadosAcaoOnvioServico)this).ColunasObrigatoriasVazias();
            if (missing != null)
            {
                foreach (global::꽀.DadosColunaServico column in missing)
                {
                    dependencies.Add(new Dependency(column));
                }
            }
            return dependencies;
        }
    }
}
