namespace RENRATOR.InvoiceEvents.Domain.Enums
{
    /// <summary>
    /// Type of event author.
    /// </summary>
    public enum AuthorType
    {
        /// <summary>
        /// Issuer.
        /// </summary>
        Issuer = 1,

        /// <summary>
        /// Recipient.
        /// </summary>
        Recipient = 2,

        /// <summary>
        /// Fisco.
        /// </summary>
        Fisco = 5,

        /// <summary>
        /// Successor.
        /// </summary>
        Successor = 8
    }
}
