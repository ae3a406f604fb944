/*
 * Sends chat-completions requests to an HTTP model API and returns the model's structured JSON
 * reply as a JObject. CompleteStructuredAsync builds a payload from the message list, the current
 * Model and MaxTokens settings and a strict JSON-schema response format, then calls PostAsync.
 * PostAsync adds a Bearer header only when a token was given, maps timeouts, network failures and
 * non-success statuses to ModelApiException, and passes the body to ExtractContent. ExtractContent
 * pulls the first choice's message content out of the response envelope. The one HttpClient is
 * created in the constructor, shared by every call and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.Providers
{
    /// <summary>
    /// Par de uma mensagem para a Model API (OpenAI-compatible Chat Completions).
    /// </summary>
    public sealed class ModelApiMessage
    {
        /// <summary>
        /// The JsonProperty names set the keys JArray.FromObject writes for each message in the
        /// request payload.
        /// </summary>
        [JsonProperty("role")] public string Role { get; set; }
        [JsonProperty("content")] public string Content { get; set; }

        public static ModelApiMessage System(string content) =>
            new ModelApiMessage { Role = "system", Content = content };

        public static ModelApiMessage User(string content) =>
            new ModelApiMessage { Role = "user", Content = content };
    }

    /// <summary>
    /// Carries the HTTP status and a response excerpt of at most 500 characters plus an ellipsis
    /// when the failure came from a server reply; both are null for timeouts and network errors.
    /// </summary>
    public sealed class ModelApiException : Exception
    {
        public ModelApiException(string message, HttpStatusCode? status = null, string body = null)
            : base(message)
        {
            Status = status;
            Body = body;
        }

        public HttpStatusCode? Status { get; }
        public string Body { get; }
    }

    /// <summary>
    /// HTTP client para a Model API:
    ///   * POST {upstreamUrl}/chat/completions, OpenAI-compatible.
    ///   * Campos enviados: model, messages[], max_tokens, stream, response_format.
    ///   * Com token vazio não é enviado o header Authorization.
    /// </summary>
    public sealed class ObronixModelApiClient : IDisposable
    {
        public const string DefaultUpstreamUrl =
            "https://model-api.example/v1";
        public const string DefaultModel = "claude-sonnet-4-6";
        public const int DefaultMaxTokens = 32768;

        private readonly string _upstreamUrl;
        private readonly string _token;
        private readonly HttpClient _http;
        private bool _disposed;

        /// <summary>
        /// ORs TLS 1.2 into the process-wide protocol set without removing protocols already
        /// enabled; any exception is swallowed so type initialization cannot fail here.
        /// </summary>
        static ObronixModelApiClient()
        {
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            catch
            {
            }
        }

        /// <summary>Modelo usado nas chamadas.</summary>
        public string Model { get; set; } = DefaultModel;

        /// <summary>max_tokens enviado em cada chamada.</summary>
        public int MaxTokens { get; set; } = DefaultMaxTokens;

        /// <summary>
        /// Constrói um cliente HTTP para a Model API.
        /// </summary>
        /// <param name="upstreamUrl">URL base (sem barra final). Default = DefaultUpstreamUrl.</param>
        /// <param name="token">Token Bearer; vazio omite o header Authorization.</param>
        /// <param name="timeout">Timeout consolidado por chamada. Por omissão 10 min.</param>
        public ObronixModelApiClient(
            string upstreamUrl = null,
            string token = null,
            TimeSpan? timeout = null)
        {
            // Trailing slashes are trimmed because PostAsync appends "/chat/completions", so a
            // base ending in "/v1/" becomes "/v1" and no double slash appears.
            _upstreamUrl = string.IsNullOrWhiteSpace(upstreamUrl)
                ? DefaultUpstreamUrl
                : upstreamUrl.TrimEnd('/');
            // A null token becomes empty, which PostAsync treats as "send no Authorization
            // header".
            _token = token ?? string.Empty;
            // The same timeout is reported in minutes in the timeout error message.
            _http = new HttpClient { Timeout = timeout ?? TimeSpan.FromMinutes(10) };
        }

        /// <summary>
        /// Emite uma chamada /chat/completions: o modelo recebe as mensagens e
        /// deve responder com um payload que respeita o JSON-Schema fornecido.
        /// </summary>
        public async Task<JObject> CompleteStructuredAsync(
            IList<ModelApiMessage> messages,
            string schemaName,
            object jsonSchema,
            CancellationToken cancellationToken = default)
        {
            // An empty or null message list is rejected before any request is built.
            if (messages == null || messages.Count == 0)
                throw new ArgumentException("messages obrigatório", nameof(messages));
            if (jsonSchema == null)
                throw new ArgumentNullException(nameof(jsonSchema));

            // Model and MaxTokens are read when each call is made, so changing the properties
            // affects later calls only.
            var payload = new JObject
            {
                ["model"] = Model,
                ["messages"] = JArray.FromObject(messages),
                ["max_tokens"] = MaxTokens,
                ["stream"] = false,
                ["response_format"] = new JObject
                {
                    ["type"] = "json_schema",
                    ["json_schema"] = new JObject
                    {
                        ["name"] = SanitizeSchemaName(schemaName),
                        ["strict"] = true,
                        ["schema"] = JToken.FromObject(jsonSchema)
                    }
                }
            };

            var json = await PostAsync(payload, cancellationToken).ConfigureAwait(false);
            // A whitespace-only result also covers a content of JSON null, which ExtractContent
            // turns into an empty string.
            if (string.IsNullOrWhiteSpace(json))
                throw new ModelApiException(
                    "A Model API devolveu conteúdo vazio na resposta estruturada.");

            try
            {
                // JObject.Parse accepts only a JSON object; a bare array or value throws a
                // JsonException and ends up in the catch below.
                return JObject.Parse(json);
            }
            catch (JsonException ex)
            {
                var msg = json.Length > 500 ? json.Substring(0, 500) + "…" : json;
                throw new ModelApiException(
                    "A Model API devolveu um JSON inválido apesar do response_format estruturado: " + ex.Message,
                    body: msg);
            }
        }

        /// <summary>
        /// Keeps letters, digits, '_' and '-' and replaces every other character with '_', then
        /// cuts the result to 64 characters; for example "Relatório final!" becomes
        /// "Relatório_final_", since char.IsLetterOrDigit accepts accented letters. A null or blank
        /// name falls back to "response".
        /// </summary>
        private static string SanitizeSchemaName(string nome)
        {
            if (string.IsNullOrWhiteSpace(nome)) return "response";
            var sb = new StringBuilder(nome.Length);
            foreach (var c in nome)
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '-') sb.Append(c);
                else sb.Append('_');
            }
            var s = sb.ToString();
            if (s.Length > 64) s = s.Substring(0, 64);
            return s.Length == 0 ? "response" : s;
        }

        private async Task<string> PostAsync(JObject payload, CancellationToken cancellationToken)
        {
            var url = _upstreamUrl + "/chat/completions";
            var bodyJson = JsonConvert.SerializeObject(payload, Formatting.None);

            using (var req = new HttpRequestMessage(HttpMethod.Post, url))
            {
                req.Content = new StringContent(bodyJson, Encoding.UTF8, "application/json");
                if (!string.IsNullOrEmpty(_token))
                    req.Headers.TryAddWithoutValidation("Authorization", "Bearer " + _token);

                HttpResponseMessage res;
                try
                {
                    res = await _http.SendAsync(req, cancellationToken).ConfigureAwait(false);
                }
                catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    // The {0:0} format rounds the minutes, so a 90-second timeout shows as "2
                    // min".
                    throw new ModelApiException(
                        string.Format(
                            "Tempo esgotado ao chamar a Model API ({0:0} min).",
                            _http.Timeout.TotalMinutes));
                }
                catch (HttpRequestException ex)
                {
                    throw new ModelApiException("Falha de rede ao chamar a Model API: " + ex.Message);
                }

                using (res)
                {
                    // The body is read before the status is checked so that error responses can
                    // carry their text in the exception.
                    var body = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!res.IsSuccessStatusCode)
                    {
                        // An 800-character error body is kept as its first 500 characters followed
                        // by an ellipsis.
                        var trimmed = body != null && body.Length > 500 ? body.Substring(0, 500) + "…" : body;
                        throw new ModelApiException(
                            string.Format(
                                "Model API devolveu {0} {1}.", (int)res.StatusCode, res.StatusCode),
                            status: res.StatusCode,
                            body: trimmed);
                    }

                    return ExtractContent(body);
                }
            }
        }

        /// <summary>
        /// Extrai `choices[0].message.content` de uma resposta chat-completions.
        /// Lida com: content string | null | array (resposta de modelos que
        /// devolvem multimodal).
        /// </summary>
        internal static string ExtractContent(string body)
        {
            // A blank response body yields null, which the structured call then reports as empty
            // content.
            if (string.IsNullOrWhiteSpace(body)) return null;

            JObject root;
            try
            {
                root = JObject.Parse(body);
            }
            catch (JsonException ex)
            {
                throw new ModelApiException(
                    "Resposta da Model API não é JSON: " + ex.Message,
                    body: Amostra(body));
            }

            // A successful status can still carry an error object; its message becomes the
            // exception text.
            var erro = root.SelectToken("error.message")?.Value<string>();
            if (!string.IsNullOrWhiteSpace(erro))
                throw new ModelApiException("Model API: " + erro, body: Amostra(body));

            var content = root.SelectToken("choices[0].message.content");
            // A missing choices array, an empty one or a choice with no message gives null rather
            // than an exception.
            if (content == null) return null;

            if (content.Type == JTokenType.String)
                return content.Value<string>();

            // Array content is joined with no separator: string items are appended as they are,
            // object items contribute their "text" field, and items without text, such as images,
            // are skipped.
            if (content is JArray arr)
            {
                var sb = new StringBuilder();
                foreach (var piece in arr)
                {
                    // Multimodal pieces: { type: "text", text: "..." } | {type:"image_url", image_url:{url:".."}}
                    if (piece.Type == JTokenType.String)
                    {
                        sb.Append(piece.Value<string>());
                        continue;
                    }
                    var text = piece["text"]?.Value<string>();
                    if (!string.IsNullOrEmpty(text))
                        sb.Append(text);
                }
                return sb.ToString();
            }

            // Fallback: serializa o token para não sair silenciosamente vazio.
            return content.ToString();
        }

        private static string Amostra(string body)
        {
            if (body == null) return null;
            return body.Length <= 500 ? body : body.Substring(0, 500) + "…";
        }

        /// <summary>
        /// Repeated calls are harmless because the flag stops a second dispose, and any exception
        /// from disposing the HttpClient is swallowed.
        /// </summary>
        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            try { _http.Dispose(); }
            catch
            {
            }
        }
    }
}
