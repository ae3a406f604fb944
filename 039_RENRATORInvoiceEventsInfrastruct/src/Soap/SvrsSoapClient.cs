/*
 * Posts a SOAP envelope to the event reception service of the chosen environment and returns only
 * the retEnvEvento fragment cut from the response text. A 429 status becomes a RateLimitException
 * carrying the Retry-After delay when one can be read. Any other non-success status throws through
 * EnsureSuccessStatusCode. One HttpClient, built from the given handler with a 60-second timeout,
 * serves every call until Dispose.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using RENRATOR.InvoiceEvents.Application.Exceptions;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Domain.Enums;

namespace RENRATOR.InvoiceEvents.Infrastructure.Soap
{
    public class SvrsSoapClient : ISoapClient, IDisposable
    {
        private const string HomologationUrl = "https://nfe-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
        private const string ProductionUrl = "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
        private const string ContentType = "application/soap+xml";
        private const int TooManyRequests = 429;

        private readonly HttpClient _httpClient;
        private bool _disposed;

        /// <summary>
        /// The cast makes this constructor chain to the HttpMessageHandler overload rather than to
        /// itself, and RequireHandler rejects null before that chaining happens.
        /// </summary>
        public SvrsSoapClient(HttpClientHandler handler)
            : this((HttpMessageHandler)RequireHandler(handler))
        {
        }

        public SvrsSoapClient(HttpMessageHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            // An HttpClient created this way disposes the handler along with itself, so this
            // instance owns the handler from here on.
            _httpClient = new HttpClient(handler);
            _httpClient.Timeout = TimeSpan.FromSeconds(60);
        }

        private static HttpClientHandler RequireHandler(HttpClientHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            return handler;
        }

        public async Task<string> SendAsync(string envelope, EnvironmentType environment)
        {
            if (string.IsNullOrWhiteSpace(envelope))
            {
                throw new ArgumentException("SOAP envelope cannot be null or empty.", nameof(envelope));
            }

            // Any environment other than Homologation or Production throws
            // ArgumentOutOfRangeException before a request is sent.
            string url = GetUrl(environment);

            StringContent content = new StringContent(envelope, Encoding.UTF8, ContentType);

            HttpResponseMessage response = await _httpClient.PostAsync(url, content).ConfigureAwait(false);

            // The gateway answers 429 (rate-limit), optionally with a Retry-After header (seconds).
            // Surface it as a typed exception carrying the parsed delay.
            if ((int)response.StatusCode == TooManyRequests)
            {
                throw new RateLimitException(ParseRetryAfter(response));
            }

            // This runs after the 429 test, so rate limiting surfaces as RateLimitException and
            // not as the generic HttpRequestException.
            response.EnsureSuccessStatusCode();

            string soapResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ExtractRetEnvEvento(soapResponse);
        }

        /// <summary>
        /// Parses the <c>Retry-After</c> header: either a delta (TimeSpan) or an integer
        /// number of seconds. Returns null when absent or unparseable.
        /// </summary>
        private static int? ParseRetryAfter(HttpResponseMessage response)
        {
            // The typed header fills Delta only when the value is a number of seconds. A date
            // value leaves Delta empty and falls through to the raw check.
            if (response.Headers.RetryAfter != null)
            {
                if (response.Headers.RetryAfter.Delta.HasValue)
                {
                    return (int)response.Headers.RetryAfter.Delta.Value.TotalSeconds;
                }
            }

            // Fallback on the raw header text that accepts only an integer; a date or any other
            // text ends in null.
            if (response.Headers.TryGetValues("Retry-After", out System.Collections.Generic.IEnumerable<string> values))
            {
                string first = values.FirstOrDefault();
                if (int.TryParse(first, out int seconds))
                {
                    return seconds;
                }
            }

            return null;
        }

        /// <summary>
        /// The environment variables INVOICEEVENTS_HOMOLOGATION_URL and INVOICEEVENTS_PRODUCTION_URL,
        /// when set, replace the service addresses.
        /// </summary>
        private static string GetUrl(EnvironmentType environment)
        {
            switch (environment)
            {
                case EnvironmentType.Homologation:
                    // When the variable is unset, GetEnvironmentVariable returns null and the
                    // built-in address is used.
                    return Environment.GetEnvironmentVariable("INVOICEEVENTS_HOMOLOGATION_URL") ?? HomologationUrl;
                case EnvironmentType.Production:
                    return Environment.GetEnvironmentVariable("INVOICEEVENTS_PRODUCTION_URL") ?? ProductionUrl;
                default:
                    throw new ArgumentOutOfRangeException(nameof(environment));
            }
        }

        /// <summary>
        /// Uses a plain ordinal text search, not XML parsing. It matches only the unprefixed tag
        /// text and returns everything from the first opening tag to the first closing tag after
        /// it. Example: an opening tag at 100 and a closing tag at 400 give Substring(100, 315),
        /// where 15 is the closing tag's length.
        /// </summary>
        private static string ExtractRetEnvEvento(string soapResponse)
        {
            const string openTag = "<retEnvEvento";
            const string closeTag = "</retEnvEvento>";

            int start = soapResponse.IndexOf(openTag, System.StringComparison.Ordinal);
            if (start < 0)
            {
                throw new System.InvalidOperationException("retEnvEvento not found in SOAP response.");
            }

            int end = soapResponse.IndexOf(closeTag, start, System.StringComparison.Ordinal);
            if (end < 0)
            {
                throw new System.InvalidOperationException("retEnvEvento closing tag not found in SOAP response.");
            }

            return soapResponse.Substring(start, end - start + closeTag.Length);
        }

        /// <summary>
        /// The flag makes repeated calls do nothing after the first.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _httpClient?.Dispose();
                _disposed = true;
            }
        }
    }
}
