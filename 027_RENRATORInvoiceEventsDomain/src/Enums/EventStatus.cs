namespace RENRATOR.InvoiceEvents.Domain.Enums
{
    /// <summary>
    /// Status of an invoice event.
    /// Matches the TIPO_ACEE_NTA legacy enum.
    /// </summary>
    public enum EventStatus
    {
        /// <summary>
        /// Event created, pending submission.
        /// </summary>
        Processing = 1,

        /// <summary>
        /// Waiting to be claimed by a send (the claim needs SITUACAO 1); a retryable failure puts
        /// the event back here.
        /// </summary>
        Pending = Processing,

        /// <summary>
        /// Event received and linked to the invoice.
        /// </summary>
        ReceivedLinked = 2,

        /// <summary>
        /// Authorized by SEFAZ (cStat 135): received and linked.
        /// </summary>
        Authorized = ReceivedLinked,

        /// <summary>
        /// A cancellation (110001) that SEFAZ registered and linked; its origin becomes cancelled.
        /// </summary>
        Valid = ReceivedLinked,

        /// <summary>
        /// Event received but not linked to the invoice.
        /// </summary>
        ReceivedUnlinked = 3,

        /// <summary>
        /// Registered without a link to the invoice (cStat 136), as for an event already on file.
        /// </summary>
        Duplicated = ReceivedUnlinked,

        /// <summary>
        /// A cancellation (110001) registered after the alteration window, not linked; its origin
        /// becomes cancelled too.
        /// </summary>
        AcceptedAlterationWindowExpired = ReceivedUnlinked,

        /// <summary>
        /// Event rejected, resubmission permitted.
        /// </summary>
        Rejected = 4,

        /// <summary>
        /// Event being sent to SEFAZ.
        /// </summary>
        Sending = 6,

        /// <summary>
        /// Not sent: the claim was refused. Never written; the stored status stays as it was.
        /// </summary>
        Skipped = 0
    }
}
