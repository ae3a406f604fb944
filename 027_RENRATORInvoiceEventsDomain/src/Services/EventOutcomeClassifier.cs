using System.Collections.Generic;
using RENRATOR.InvoiceEvents.Domain.Enums;

namespace RENRATOR.InvoiceEvents.Domain.Services
{
    /// <summary>
    /// Classifies a SEFAZ return status (cStat) into an <see cref="EventOutcome"/>
    /// by code, so callers branch on the outcome instead of duplicating cStat rules.
    /// </summary>
    public class EventOutcomeClassifier
    {
        private const int Registered = 135;
        private const int RegisteredNotLinked = 136;
        private const int RateLimited = 656;

        // Codes treated as transient: retry later.
        private static readonly HashSet<int> TransientCodes = new HashSet<int> { 108, 109, 105, 103 };

        /// <summary>
        /// Maps a cStat to its <see cref="EventOutcome"/> value.
        /// </summary>
        public EventOutcome Classify(int cStat)
        {
            // Checks run in order: exact success codes, then the rate limit, then the transient
            // set. Any other code, including an unknown one, maps to Rejected. Classify never
            // returns AlreadyRegistered or Skipped.
            if (cStat == Registered) return EventOutcome.Registered;
            if (cStat == RegisteredNotLinked) return EventOutcome.RegisteredNotLinked;
            if (cStat == RateLimited) return EventOutcome.RateLimited;
            if (TransientCodes.Contains(cStat)) return EventOutcome.Transient;
            return EventOutcome.Rejected;
        }
    }
}
