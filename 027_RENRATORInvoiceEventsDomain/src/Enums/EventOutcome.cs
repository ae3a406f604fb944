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
        /// Registered and linked: the event is authorized (cStat 135).
        /// </summary>
        Authorized = Registered,

        /// <summary>
        /// Accepted by SEFAZ: the event is authorized (cStat 135).
        /// </summary>
        Accepted = Registered,

        /// <summary>
        /// Registered but not linked to the invoice (cStat 136).
        /// </summary>
        RegisteredNotLinked = 2,

        /// <summary>
        /// Registered but not linked (cStat 136): final, like an event already on file.
        /// </summary>
        Duplicated = RegisteredNotLinked,

        /// <summary>
        /// Event already registered by a previous attempt.
        /// </summary>
        AlreadyRegistered = 3,

        /// <summary>
        /// Transient failure — retry later (cStat 109/108/105/103).
        /// </summary>
        Transient = 4,

        /// <summary>
        /// Technical failure (certificate, transport, or a transient cStat): retry later.
        /// </summary>
        TechnicalError = Transient,

        /// <summary>
        /// Transient failure: retry later.
        /// </summary>
        TransientError = Transient,

        /// <summary>
        /// SEFAZ rate limit hit — back off and retry later (cStat 656).
        /// </summary>
        RateLimited = 5,

        /// <summary>
        /// Waiting for the rate limit to pass before a retry.
        /// </summary>
        WaitingRetry = RateLimited,

        /// <summary>
        /// Record rejected.
        /// </summary>
        Rejected = 6,

        /// <summary>
        /// Duplicate within the batch / already pending — not an error.
        /// </summary>
        Skipped = 7,

        /// <summary>
        /// The answer could not be understood.
        /// </summary>
        UnexpectedResponse = 8,

        /// <summary>
        /// No answer within the time limit.
        /// </summary>
        TimedOut = 9,

        /// <summary>
        /// The service is not available.
        /// </summary>
        ServiceUnavailable = 10
    }
}
