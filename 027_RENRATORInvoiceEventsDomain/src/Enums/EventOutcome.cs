namespace RENRATOR.InvoiceEvents.Domain.Enums
{
    /// <summary>
    /// Outcome classification of a single event registration attempt.
    /// </summary>
    public enum EventOutcome
    {
        /// <summary>
        /// Registered and linked to the invoice (cStat 135).
        /// </summary>
        Registered = 1,

        /// <summary>
        /// Registered but not linked to the invoice (cStat 136).
        /// </summary>
        RegisteredNotLinked = 2,

        /// <summary>
        /// Event already registered by a previous attempt.
        /// </summary>
        AlreadyRegistered = 3,

        /// <summary>
        /// Transient failure — retry later (cStat 109/108/105/103).
        /// </summary>
        Transient = 4,

        /// <summary>
        /// SEFAZ rate limit hit — back off and retry later (cStat 656).
        /// </summary>
        RateLimited = 5,

        /// <summary>
        /// Record rejected.
        /// </summary>
        Rejected = 6,

        /// <summary>
        /// Duplicate within the batch / already pending — not an error.
        /// </summary>
        Skipped = 7
    }
}
