/*
 * Posts metrics, timer metrics, logs and events as JSON to Datadog HTTP endpoints through one
 * static HttpClient shared by all instances. Each instance keeps its own API and application keys
 * in a header dictionary, and CreateRequest copies them onto every request, so the shared client
 * holds no keys itself. List methods split their input into chunks and send one request per chunk,
 * after appending the env tag and, if set, the asset-id tag to each item. Errors, including
 * non-success status codes, are swallowed unless suppressExceptions is false.
 */
using Datadog.Client.Exceptions;
using Datadog.Client.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Datadog.Client.Core
{
    public class DatadogClient : IDatadogClient
    {
        /// <summary>
        /// Requests are built with absolute URLs from _baseUrl and _baseUrlLogs, so this value as
        /// the shared client's BaseAddress does not decide where they go.
        /// </summary>
        private const string _baseUrlPadrao = "https://api.datadoghq.com";
        /// <summary>
        /// The environment variables DATADOG_API_URL and DATADOG_LOGS_URL replace the default hosts.
        /// </summary>
        private readonly string _baseUrl = Environment.GetEnvironmentVariable("DATADOG_API_URL") ?? _baseUrlPadrao;
        /// <summary>
        /// Chunk size for metric requests; for example, 250 metrics go out as three requests of
        /// 100, 100 and 50.
        /// </summary>
        private readonly int _takeMetrics = 100;

        /// <summary>
        /// Chunk size for log requests; for example, 1000 logs go out as one request of 900 and one
        /// of 100.
        /// </summary>
        private readonly int _takeLogs = 900;
        private readonly string _baseUrlLogs = Environment.GetEnvironmentVariable("DATADOG_LOGS_URL") ?? "https://http-intake.logs.datadoghq.com";

        /// <summary>
        /// Created once in the static constructor and shared by every instance; instances with
        /// different keys can share it because keys travel on each request, not on the client.
        /// </summary>
        private static HttpClient _httpClient;
        private readonly string _datadogApiKey;
        private readonly string _datadogApplicationKey;
        private readonly bool _suppressExceptions;
        private readonly string _assetId;
        private readonly string _environment;

        /// <summary>
        /// Header name to value pairs that CreateRequest adds to every request; filled with
        /// DD-API-KEY and DD-APPLICATION-KEY by ConfigureHttpClient.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _instanceHeaders = new ConcurrentDictionary<string, string>();

        static DatadogClient()
        {
            _httpClient = new HttpClient()
            {
                BaseAddress = new Uri(_baseUrlPadrao)
            };
        }

        /// <summary>
        /// Stores the keys, requires a non-null environment, fills the headers, then checks
        /// readiness. A null API key makes HttpClientReady false, so construction throws
        /// DatadogHttpClientException.
        /// </summary>
        public DatadogClient(string datadogApiKey, string datadogApplicationKey, string environment, bool suppressExceptions = true)
        {
            this._datadogApiKey = datadogApiKey;
            this._datadogApplicationKey = datadogApplicationKey;
            this._environment = environment ?? throw new ArgumentNullException(nameof(environment));
            this._suppressExceptions = suppressExceptions;
            this._instanceHeaders = new ConcurrentDictionary<string, string>();

            this.ConfigureHttpClient(this._datadogApiKey, this._datadogApplicationKey);

            if (!this.HttpClientReady)
            {
                throw new DatadogHttpClientException("HttpClient isn't ready. Missing DD-API-KEY and DD-APPLICATION-KEY headers.");
            }
        }

        /// <summary>
        /// Runs the base constructor first and then requires a non-null asset id; GetRequiredTags
        /// adds it as a tag only when it is not blank.
        /// </summary>
        public DatadogClient(string datadogApiKey, string datadogApplicationKey, string environment, string assetId, bool suppressExceptions = true)
            : this(datadogApiKey, datadogApplicationKey, environment, suppressExceptions)
        {
            this._assetId = assetId ?? throw new ArgumentNullException(nameof(assetId));
        }

        /// <summary>
        /// Overwrites both header values. Passing keys other than the constructor's makes later
        /// requests use the new headers, but it also makes HttpClientReady false, so TrackEvent
        /// with a list then sends nothing.
        /// </summary>
        public void ConfigureHttpClient(string datadogApiKey, string datadogApplicationKey)
        {
            this._instanceHeaders["DD-API-KEY"] = datadogApiKey;
            this._instanceHeaders["DD-APPLICATION-KEY"] = datadogApplicationKey;
        }

        /// <summary>
        /// True only when both stored header values equal the keys given to the constructor and the
        /// API key header is not null.
        /// </summary>
        public bool HttpClientReady
        {
            get
            {
                if (!this._instanceHeaders.TryGetValue("DD-API-KEY", out string requestHeaderApiKey) || requestHeaderApiKey != this._datadogApiKey || requestHeaderApiKey == null)
                {
                    return false;
                }

                if (!this._instanceHeaders.TryGetValue("DD-APPLICATION-KEY", out string requestHeaderApplicationKey) || requestHeaderApplicationKey != this._datadogApplicationKey || requestHeaderApiKey == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Sends timer metrics in chunks of _takeMetrics to the v1 series endpoint. Tags are
        /// appended to the caller's objects, so sending the same metric twice adds the required
        /// tags twice.
        /// </summary>
        public async Task TrackTimerMetric(List<DatadogTimerMetric> metrics)
        {
            try
            {
                var skip = 0;

                while (true)
                {
                    // With skip 0 this takes items 0 to 99, then 100 to 199, and so on; the first
                    // empty chunk ends the loop, so an empty list sends nothing.
                    var metricsToTake = metrics.Skip(skip).Take(this._takeMetrics).ToList();
                    if (!metricsToTake.Any()) break;

                    foreach (var metric in metricsToTake)
                    {
                        metric.CustomTags.AddRange(this.GetRequiredTags());
                    }

                    // The API key goes in the query string here as well as in the DD-API-KEY
                    // header.
                    var request = CreateRequest(HttpMethod.Post, $"{_baseUrl}/api/v1/series?api_key={_datadogApiKey}");
                    request.Content = new StringContent(JsonConvert.SerializeObject(new { series = metricsToTake }), Encoding.UTF8, "application/json");
                    HttpResponseMessage requestResult = await _httpClient.SendAsync(request);
                    string result = await requestResult.Content.ReadAsStringAsync();
                    // A failed chunk stops the loop: chunks already posted stay sent, and later
                    // ones are never sent.
                    requestResult.EnsureSuccessStatusCode(); // throws exception if response status wasn't a success code
                    skip += this._takeMetrics;
                }
            }
            catch (Exception e)
            {
                // With suppression on, any error ends the call quietly with nothing returned to
                // the caller.
                if (!this._suppressExceptions)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Sends one log as a single JSON object to the v2 logs endpoint on the logs host.
        /// </summary>
        public async Task TrackLog(DatadogLog log)
        {
            try
            {
                log.CustomTags.AddRange(this.GetRequiredTags());

                var request = CreateRequest(HttpMethod.Post, $"{_baseUrlLogs}/api/v2/logs");
                request.Content = new StringContent(JsonConvert.SerializeObject(log), Encoding.UTF8, "application/json");
                HttpResponseMessage requestResult = await _httpClient.SendAsync(request);
                string result = await requestResult.Content.ReadAsStringAsync();
                requestResult.EnsureSuccessStatusCode(); // throws exception if response status wasn't a success code
            }
            catch (Exception e)
            {
                if (!this._suppressExceptions)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Sends logs in chunks of _takeLogs, each chunk serialized as a JSON array in one request,
        /// using the same skip and take loop as the metric methods.
        /// </summary>
        public async Task TrackLog(List<DatadogLog> logs)
        {
            try
            {
                int skip = 0;
                while (true)
                {
                    List<DatadogLog> logsToTake = logs.Skip(skip).Take(this._takeLogs).ToList();
                    if (!logsToTake.Any()) break;

                    foreach (DatadogLog log in logsToTake)
                    {
                        log.CustomTags.AddRange(this.GetRequiredTags());
                    }

                    HttpRequestMessage request = CreateRequest(HttpMethod.Post, $"{_baseUrlLogs}/api/v2/logs");

                    request.Content = new StringContent(JsonConvert.SerializeObject(logsToTake), Encoding.UTF8, "application/json");
                    HttpResponseMessage requestResult = await _httpClient.SendAsync(request);

                    string result = await requestResult.Content.ReadAsStringAsync();
                    requestResult.EnsureSuccessStatusCode(); // throws exception if response status wasn't a success code
                    skip += this._takeLogs;
                }
            }
            catch (Exception e)
            {
                if (!this._suppressExceptions)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Sends one event as a JSON object to the v1 events endpoint on the API host.
        /// </summary>
        public async Task TrackEvent(DatadogEvent @event)
        {
            try
            {
                @event.CustomTags.AddRange(this.GetRequiredTags());

                var request = CreateRequest(HttpMethod.Post, $"{_baseUrl}/api/v1/events");
                request.Content = new StringContent(JsonConvert.SerializeObject(@event), Encoding.UTF8, "application/json");
                HttpResponseMessage requestResult = await _httpClient.SendAsync(request);
                string result = await requestResult.Content.ReadAsStringAsync();
                requestResult.EnsureSuccessStatusCode(); // throws exception if response status wasn't a success code
            }
            catch (Exception e)
            {
                if (!this._suppressExceptions)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Returns without sending anything when the headers no longer match the constructor's
        /// keys. Otherwise it posts the events one at a time, in list order. Because the
        /// single-event overload handles its own errors, one failed event does not stop the rest
        /// while suppression is on.
        /// </summary>
        public async Task TrackEvent(List<DatadogEvent> events)
        {
            if (!HttpClientReady)
            {
                return;
            }

            foreach (var @event in events)
            {
                await this.TrackEvent(@event);
            }
        }

        /// <summary>
        /// Wraps the metric in a one-item list so single and batch sends share the same path.
        /// </summary>
        public async Task TrackMetric(DatadogMetric metric)
        {
            await TrackMetrics(new List<DatadogMetric>() { metric });
        }

        /// <summary>
        /// Unlike TrackTimerMetric, this tags every metric before chunking and posts to the v2
        /// series endpoint. The response body is not read, only its status.
        /// </summary>
        public async Task TrackMetrics(List<DatadogMetric> metrics)
        {
            try
            {
                // Add the required tags (env, asset id)
                foreach (var metric in metrics)
                {
                    metric.CustomTags.AddRange(this.GetRequiredTags());
                }

                int skip = 0;

                while (true)
                {
                    var metricsToTake = metrics.Skip(skip).Take(this._takeMetrics).ToList();
                    if (!metricsToTake.Any()) break;

                    var request = CreateRequest(HttpMethod.Post, $"{_baseUrl}/api/v2/series");
                    request.Content = new StringContent(JsonConvert.SerializeObject(new { series = metricsToTake }), Encoding.UTF8, "application/json");
                    HttpResponseMessage requestResult = await _httpClient.SendAsync(request);
                    requestResult.EnsureSuccessStatusCode(); // throws exception if response status wasn't a success code
                    skip += this._takeMetrics;
                }
            }
            catch (Exception e)
            {
                if (!this._suppressExceptions)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Builds a fresh list on each call. The env tag is always present; an asset id that is
        /// null, empty or whitespace adds no second tag.
        /// </summary>
        private List<Tuple<string, string>> GetRequiredTags()
        {
            var customTags = new List<Tuple<string, string>> { new Tuple<string, string>("env", this._environment) };
            if (!string.IsNullOrWhiteSpace(this._assetId))
            {
                customTags.Add(new Tuple<string, string>("tr_application-asset-insight-id", this._assetId));
            }

            return customTags;
        }

        /// <summary>
        /// Copies every entry of _instanceHeaders onto the new request, so each instance's keys
        /// stay out of the shared client's default headers.
        /// </summary>
        private HttpRequestMessage CreateRequest(HttpMethod method, string url)
        {
            var requestMessage = new HttpRequestMessage(method, url);

            foreach (var header in this._instanceHeaders)
            {
                requestMessage.Headers.Add(header.Key, header.Value);
            }

            return requestMessage;
        }
    }
}
