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
        /// Event received and linked to the invoice.
        /// </summary>
        ReceivedLinked = 2,

        /// <summary>
        /// Event received but not linked to the invoice.
        /// </summary>
        ReceivedUnlinked = 3,

        /// <summary>
        /// Event rejected, resubmission permitted.
        /// </summary>
        Rejected = 4,

        /// <summary>
        /// Event being sent to SEFAZ.
        /// </summary>
        Sending = 6
    }
}
