/*
 * Exception for an HTTP 429 reply that carries an optional retry delay in seconds. The message
 * states the delay when one is present and notes the missing header otherwise.
 */
using System;

namespace RENRATOR.InvoiceEvents.Application.Exceptions;

public class RateLimitException : Exception
{
    public RateLimitException(int? retryAfterSeconds)
        : base(BuildMessage(retryAfterSeconds))
    {
        RetryAfterSeconds = retryAfterSeconds;
    }

    public RateLimitException(int? retryAfterSeconds, Exception innerException)
        : base(BuildMessage(retryAfterSeconds), innerException)
    {
        RetryAfterSeconds = retryAfterSeconds;
    }

    public int? RetryAfterSeconds { get; }

    /// <summary>
    /// Example: 30 gives a message ending "Retry-After: 30s.", while null gives the variant saying
    /// no Retry-After header came.
    /// </summary>
    private static string BuildMessage(int? retryAfterSeconds)
    {
        if (!retryAfterSeconds.HasValue)
        {
            return "SEFAZ retornou HTTP 429 (Too Many Requests). Sem header Retry-After.";
        }
        return "SEFAZ retornou HTTP 429 (Too Many Requests). Retry-After: " + retryAfterSeconds.Value + "s.";
    }
}
