/*
 * Exception that DatadogClient throws from its constructor when its key headers are not ready.
 */
using System;

namespace Datadog.Client.Exceptions
{
    public class DatadogHttpClientException : Exception
    {
        public DatadogHttpClientException(string message) 
            : base(message)
        { }
    }
}
