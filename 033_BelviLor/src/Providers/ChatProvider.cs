/*
 * Wraps the HTTP API of a remote AI agent service. AuthenticateAsync exchanges a caller-supplied
 * token for a JWT, which ApplyAuthHeader then attaches as a bearer token to each later session,
 * message, invoke, upload-registration and feedback request, so it should run first.
 * SendMessageAsync chains three calls: create a session if none is given, record the user's
 * message, then invoke the agent, retrying once on 504. UploadSessionFileAsync registers a file on
 * a session and PUTs the bytes to a returned presigned URL, accepted only if it is an HTTPS AWS S3
 * host. Most methods report failure in their result objects, while AuthenticateAsync and
 * EnsureSessionAsync throw.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.Providers
{
    /// <summary>
    /// Provider para comunicação com o serviço de agentes de IA
    /// </summary>
    public class ChatProvider
    {
        /// <summary>
        /// The one client for every request, including the presigned PUT, so the proxy set in the
        /// constructor and the 30-second timeout apply to all of them.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Stored without a trailing slash because each endpoint path is appended with a leading
        /// '/'.
        /// </summary>
        private readonly string _baseUrl;
        /// <summary>
        /// Stays null until AuthenticateAsync succeeds, and each later authentication overwrites
        /// it. While it is blank, requests go out with no Authorization header.
        /// </summary>
        private string _jwtToken;

        /// <summary>Token JWT obtido de POST /auth/partner-token (Authorization: UDSLongToken = token Onvio).</summary>
        public string JwtToken => _jwtToken;

        // Acesso ao serviço (caminhos BFF). JWT deve ser enviado no header Authorization em cada requisição.
        private const string AUTH_PARTNER_TOKEN = "/auth/partner-token";

        /// <summary>
        /// Inicializa o provider com URL base da API.
        /// Quando config.UseProxy está ativo, usa o proxy configurado em todas as requisições (API, auth, upload).
        /// </summary>
        public ChatProvider(string baseUrl = null, Core.Models.AIChatConfig config = null)
        {
            _baseUrl = (string.IsNullOrWhiteSpace(baseUrl) ? Core.Models.AIChatConfig.DefaultApiBaseUrl : baseUrl).TrimEnd('/');

            // A proxy is set only when UseProxy is on and a host is given. Otherwise the handler
            // keeps its default proxy behaviour.
            var handler = new HttpClientHandler();
            if (config?.UseProxy == true && !string.IsNullOrWhiteSpace(config.ProxyHost))
            {
                // A zero or negative configured port falls back to 8080.
                var port = config.ProxyPort > 0 ? config.ProxyPort : 8080;
                var proxy = new WebProxy(config.ProxyHost.Trim(), port)
                {
                    // false = endereços locais também passam pelo proxy.
                    BypassProxyOnLocal = false
                };
                // Credentials are attached only when a user name is present. A null password is
                // sent as an empty string.
                if (!string.IsNullOrEmpty(config.ProxyUser))
                {
                    proxy.Credentials = new NetworkCredential(config.ProxyUser, config.ProxyPassword ?? string.Empty);
                }
                handler.Proxy = proxy;
                handler.UseProxy = true;
            }

            // When a request exceeds this timeout, HttpClient raises TaskCanceledException.
            // SendMessageAsync turns that into a "Timeout" response.
            _httpClient = new HttpClient(handler)
            {
                Timeout = TimeSpan.FromSeconds(30)
            };

            // JWT é gerado em AuthenticateAsync via POST /auth/partner-token e armazenado em _jwtToken.
        }

        /// <summary>
        /// Envia uma mensagem para o agente de IA e retorna a resposta.
        /// </summary>
        /// <param name="message">Mensagem/prompt do usuário.</param>
        /// <param name="agentId">ID do agente (ex.: assistente-fiscal-sp).</param>
        /// <param name="historico">Histórico de mensagens (sequência longa para modo chat); pode ser null.</param>
        /// <param name="customerId">Customer ID para header x-customer-id (obrigatório para session/message/invoke).</param>
        /// <param name="sessionId">Sessão existente; se null, o fluxo cria uma nova sessão (POST /session).</param>
        /// <returns>ChatResponse: Message = resposta final da IA (content da resposta do invoke); SessionId usado para continuidade do chat.</returns>
        public async Task<ChatResponse> SendMessageAsync(string message, string agentId = null, string[] historico = null, string customerId = null, string sessionId = null, string[] fileUrls = null, object userContext = null)
        {
            // Both required IDs are checked before any network call. A missing one returns a
            // failed ChatResponse instead of throwing.
            if (string.IsNullOrWhiteSpace(customerId))
            {
                return new ChatResponse
                {
                    Success = false,
                    Message = "CustomerId é obrigatório. Configure no controle.",
                    Error = "MissingCustomerId"
                };
            }

            // A null agent becomes empty and is rejected just below, so null and blank are handled
            // the same way.
            var effectiveAgentId = agentId ?? string.Empty;
            if (string.IsNullOrWhiteSpace(effectiveAgentId))
            {
                return new ChatResponse
                {
                    Success = false,
                    Message = "AgentId é obrigatório.",
                    Error = "MissingAgentId"
                };
            }

            // A locally generated GUID, returned as IdMensagem. It is never sent to the API, so it
            // does not match any server-side message id.
            var idMensagem = Guid.NewGuid().ToString();
            // Set only when this call created the session. The returned SessionId is non-null only
            // in that case, so a caller that passed its own sessionId gets null back and should
            // keep using the one it already has.
            bool sessionFoiCriada = false;
            try
            {
                // 1) Obter sessão: usar sessão existente ou criar nova (POST /session)
                if (string.IsNullOrWhiteSpace(sessionId))
                {
                    // Creates the session inline rather than through EnsureSessionAsync, so a
                    // failure here becomes an error ChatResponse instead of an exception, and only
                    // the client's 30-second timeout applies.
                    var createSessionPayload = new { agent_id = effectiveAgentId };
                    var createSessionJson = JsonConvert.SerializeObject(createSessionPayload);
                    var createSessionContent = new StringContent(createSessionJson, Encoding.UTF8, "application/json");
                    using (var createSessionRequest = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/session"))
                    {
                        createSessionRequest.Content = createSessionContent;
                        // The session is created with x-customer-id; the message and invoke
                        // steps below send the same header along with the bearer token.
                        createSessionRequest.Headers.TryAddWithoutValidation("x-customer-id", customerId);
                        createSessionRequest.Headers.TryAddWithoutValidation("Content-Type", "application/json");
                        ApplyAuthHeader(createSessionRequest);

                        var createSessionResponse = await _httpClient.SendAsync(createSessionRequest);
                        var createSessionResponseText = await createSessionResponse.Content.ReadAsStringAsync();

                        // A non-2xx status returns at once, so the message and invoke steps are
                        // never attempted against a session that was not created.
                        if (!createSessionResponse.IsSuccessStatusCode)
                        {
                            return BuildErrorResponse(createSessionResponse.StatusCode, createSessionResponseText, "CreateSession");
                        }

                        // Reads "id", then "Id", then "sessionId". Body text that is not JSON
                        // yields null and leads to the failure below.
                        sessionId = TryGetSessionId(createSessionResponseText);
                        // A 2xx reply with no usable id still counts as a failure, and the raw
                        // body goes into Error for diagnosis.
                        if (string.IsNullOrEmpty(sessionId))
                        {
                            return new ChatResponse
                            {
                                Success = false,
                                Message = "Resposta da API não contém id da sessão.",
                                Error = createSessionResponseText
                            };
                        }

                        sessionFoiCriada = true;
                    }
                }

                // 2) Criar mensagem do tipo CLIENT na sessão
                var createMessagePayload = new
                {
                    session_id = sessionId,
                    message_type = "CLIENT",
                    content = message,
                    status = "PENDING"
                };
                // The same text is later sent as the invoke prompt. The response body of this step
                // is read only to report an error, and a successful reply is otherwise ignored.
                var createMessageJsonCheck = JsonConvert.SerializeObject(createMessagePayload);
                var createMessageContent = new StringContent(createMessageJsonCheck, Encoding.UTF8, "application/json");

                using (var createMessageRequest = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/message"))
                {
                    createMessageRequest.Content = createMessageContent;
                    createMessageRequest.Headers.TryAddWithoutValidation("x-customer-id", customerId);
                    ApplyAuthHeader(createMessageRequest);

                    var createMessageResponse = await _httpClient.SendAsync(createMessageRequest);
                    var createMessageResponseText = await createMessageResponse.Content.ReadAsStringAsync();

                    // If this step fails, the session created above (when one was) is not returned
                    // to the caller, because the method exits with an error response.
                    if (!createMessageResponse.IsSuccessStatusCode)
                    {
                        return BuildErrorResponse(createMessageResponse.StatusCode, createMessageResponseText, "CreateMessage");
                    }
                }

                // 3) Invocar o agente: POST /agent/{session_id}/invoke com prompt (e opcionalmente files do Passo 2.1)
                var invokeAgentUrl = _baseUrl + "/agent/" + sessionId + "/invoke";
                // Built and serialized once before the loop. Each attempt then wraps the same JSON
                // in a fresh StringContent and request, since a sent request cannot be reused.
                var invokePayload = new JObject { ["prompt"] = message };
                if (fileUrls != null && fileUrls.Length > 0)
                {
                    var filesArray = new JArray();
                    foreach (var url in fileUrls)
                    {
                        if (!string.IsNullOrWhiteSpace(url))
                            filesArray.Add(url.Trim());
                    }
                    if (filesArray.Count > 0)
                        invokePayload["files"] = filesArray;
                }
                // Serialized with the default JSON serializer, so property names follow the
                // object's own members.
                if (userContext != null)
                    invokePayload["userContext"] = JToken.FromObject(userContext);
                var invokeJson = JsonConvert.SerializeObject(invokePayload, Formatting.None);

                // At most two attempts. Only a 504 on the first attempt triggers the second one,
                // and any other failure, or a second 504, goes straight to BuildErrorResponse.
                const int maxInvokeAttempts = 2;
                for (int invokeAttempt = 1; invokeAttempt <= maxInvokeAttempts; invokeAttempt++)
                {
                    using (var requestAgent = new HttpRequestMessage(HttpMethod.Post, invokeAgentUrl))
                    {
                        requestAgent.Content = new StringContent(invokeJson, Encoding.UTF8, "application/json");
                        requestAgent.Headers.TryAddWithoutValidation("x-customer-id", customerId);
                        ApplyAuthHeader(requestAgent);
                        var responseAgent = await _httpClient.SendAsync(requestAgent);
                        var responseAgentText = await responseAgent.Content.ReadAsStringAsync();

                        if (responseAgent.IsSuccessStatusCode)
                        {
                            // A 2xx body that is not valid JSON makes this throw, and the general
                            // catch below reports it as "Erro ao enviar mensagem".
                            AgentResponse agentResponse = JsonConvert.DeserializeObject<AgentResponse>(responseAgentText);
                            // When "content" is missing, the whole raw body becomes the reply
                            // text.
                            string respostaIa = agentResponse?.content?.Trim() ?? responseAgentText;
                            var agentMessageId = agentResponse?.message_id;
                            // Falls back to parsing the body for "message_id", "messageId" or
                            // "id", in that order. A parse failure is swallowed and leaves
                            // AgentMessageId null. This id is the value a caller can pass to
                            // SendFeedbackAsync.
                            if (string.IsNullOrEmpty(agentMessageId))
                            {
                                try
                                {
                                    var root = JObject.Parse(responseAgentText);
                                    agentMessageId = Core.Utils.DataTransformer.GetString(root, "message_id") ?? Core.Utils.DataTransformer.GetString(root, "messageId") ?? Core.Utils.DataTransformer.GetString(root, "id");
                                }
                                catch { }
                            }

                            return new ChatResponse
                            {
                                Success = true,
                                Message = respostaIa,
                                IdMensagem = idMensagem,
                                SessionId = sessionFoiCriada ? sessionId : null,
                                AgentMessageId = agentMessageId
                            };
                        }

                        // 504 Gateway Timeout: try one automatic retry after 3s
                        if (responseAgent.StatusCode == System.Net.HttpStatusCode.GatewayTimeout
                            && invokeAttempt < maxInvokeAttempts)
                        {
                            // A fixed 3-second pause, so the worst case for this step is about 30
                            // + 3 + 30 seconds.
                            await Task.Delay(3000);
                            continue;
                        }

                        return BuildErrorResponse(responseAgent.StatusCode, responseAgentText, "InvokeAgent");
                    }
                }
                // unreachable – loop always returns
                throw new InvalidOperationException();
            }
            catch (TaskCanceledException)
            {
                // Also catches the client's 30-second timeout from any of the three steps. The
                // message quotes that timeout and the base URL.
                return new ChatResponse
                {
                    Success = false,
                    Message = $"Timeout: A requisição demorou mais de {_httpClient.Timeout.TotalSeconds}s. Verifique se o serviço está rodando em {_baseUrl}",
                    Error = "Timeout"
                };
            }
            catch (HttpRequestException httpEx)
            {
                // Connection-level failures, such as DNS or refused connections, that have no HTTP
                // status to map.
                return new ChatResponse
                {
                    Success = false,
                    Message = $"Erro de conexão: {httpEx.Message}. Verifique se o serviço está rodando em {_baseUrl}",
                    Error = httpEx.ToString()
                };
            }
            catch (Exception ex)
            {
                // Catches anything else, including JSON parse errors from a successful invoke, so
                // this method does not throw to its caller.
                return new ChatResponse
                {
                    Success = false,
                    Message = $"Erro ao enviar mensagem: {ex.Message}",
                    Error = ex.ToString()
                };
            }
        }

        /// <summary>
        /// POST /auth/partner-token. O hash do parceiro é passado no body (partner_hash).
        /// Header Authorization: UDSLongToken &lt;Onvio session token&gt;. Guarda o JWT retornado para usar em requisições.
        /// Lança exceção em caso de erro HTTP para o chamador exibir a mensagem detalhada.
        /// </summary>
        /// <param name="onvioToken">Token Onvio: Protheus_SessionToken se preenchido, senão User_Token (obrigatório).</param>
        /// <param name="partnerHash">Hash do parceiro definido pelo Onvio (obrigatório). Passado no partner_hash do body.</param>
        public async Task<string> AuthenticateAsync(string onvioToken, string partnerHash)
        {
            // This method has no try/catch, so network errors, timeouts and JSON parse errors
            // reach the caller together with the exception thrown for a non-2xx status.
            var url = _baseUrl + AUTH_PARTNER_TOKEN;

            var body = new { partner_hash = partnerHash };
            var json = JsonConvert.SerializeObject(body);

            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                // The token is sent after the literal scheme prefix shown. ApplyAuthHeader is not
                // called here, so any earlier JWT is not sent.
                request.Headers.TryAddWithoutValidation("Authorization", "UDSLongToken " + onvioToken);
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await _httpClient.SendAsync(request);
                var responseText = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Only the numeric status and its Portuguese description go into the exception
                    // text. The response body is not included.
                    var statusCode = (int)response.StatusCode;
                    var apiMessage = TryGetErrorMessage(responseText);
                    var statusCodeDesc = GetHttpStatusDescription(statusCode);
                    throw new HttpRequestException($"partner-token respondeu {statusCode} ({statusCodeDesc})");
                }

                // A 2xx body that is not JSON throws here. Whatever GetString returns for "token"
                // replaces the stored JWT and is also returned.
                var root = JObject.Parse(responseText);
                _jwtToken = Core.Utils.DataTransformer.GetString(root, "token");
                return _jwtToken;
            }
        }

        /// <summary>
        /// Aplica o header Authorization: Bearer &lt;jwt_token&gt; quando existir token (obtido via AuthenticateAsync).
        /// </summary>
        private void ApplyAuthHeader(System.Net.Http.HttpRequestMessage request)
        {
            // Blank tokens add nothing, so calls made before AuthenticateAsync go out
            // unauthenticated rather than failing locally.
            if (!string.IsNullOrWhiteSpace(_jwtToken))
            {
                request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + _jwtToken);
            }
        }

        /// <summary>
        /// Cria uma sessão na API (POST /session) e retorna o id da sessão. Chame após AuthenticateAsync.
        /// </summary>
        public async Task<string> CreateSessionAsync(string customerId, string agentId)
        {
            // Passes no session id, so a request is always attempted. A null agent becomes empty,
            // and EnsureSessionAsync then returns null without contacting the server.
            return await EnsureSessionAsync(customerId, agentId ?? string.Empty, null);
        }

        /// <summary>
        /// Returns an existing session id unchanged. It returns null when the customer or agent is
        /// blank, throws HttpRequestException on a non-2xx status, and otherwise returns the id
        /// parsed from the body, which may also be null.
        /// </summary>
        private async Task<string> EnsureSessionAsync(string customerId, string agentId, string sessionId)
        {
            if (!string.IsNullOrWhiteSpace(sessionId))
            {
                return sessionId;
            }

            if (string.IsNullOrWhiteSpace(customerId) || string.IsNullOrWhiteSpace(agentId))
            {
                return null;
            }

            var createSessionPayload = new { agent_id = agentId };
            var createSessionJson = JsonConvert.SerializeObject(createSessionPayload);
            var createSessionContent = new StringContent(createSessionJson, Encoding.UTF8, "application/json");

            using (var createSessionRequest = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/session"))
            {
                createSessionRequest.Content = createSessionContent;
                createSessionRequest.Headers.TryAddWithoutValidation("x-customer-id", customerId);
                createSessionRequest.Headers.TryAddWithoutValidation("Content-Type", "application/json");
                ApplyAuthHeader(createSessionRequest);

                // A separate 20-second limit that runs alongside the client's 30-second timeout,
                // whichever ends first. The cancellation propagates as an exception to the caller.
                using (var createSessionCts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(20)))
                {
                    var createSessionResponse = await _httpClient
                        .SendAsync(createSessionRequest, createSessionCts.Token);
                    var createSessionResponseText = await createSessionResponse.Content.ReadAsStringAsync();
                    if (!createSessionResponse.IsSuccessStatusCode)
                    {
                        // Não expor corpo/resposta do serviço na mensagem ao usuário
                        var apiMessage = TryGetErrorMessage(createSessionResponseText);
                        // The exception text is only the status description. For example, a 401
                        // gives "Autenticação expirada ou inválida."
                        throw new HttpRequestException(GetHttpStatusDescription((int)createSessionResponse.StatusCode));
                    }

                    return TryGetSessionId(createSessionResponseText);
                }
            }
        }

        /// <summary>
        /// Realiza o upload de um arquivo em duas etapas: POST /session-file (obter presigned URL), depois PUT do arquivo nessa URL e retorna file_id.
        /// </summary>
        public async Task<SessionFileUploadResponse> UploadSessionFileAsync(byte[] fileBytes, string fileName, string typeFile, string customerId, string sessionId = null, string agentId = null)
        {
            // The whole upload runs in one try block, so exceptions from EnsureSessionAsync, JSON
            // parsing or the PUT all become a failed result carrying ex.Message.
            try
            {
                // Validation happens before any session is created, so an empty file never
                // triggers network traffic.
                if (fileBytes == null || fileBytes.Length == 0)
                {
                    return new SessionFileUploadResponse { Success = false, Error = "Arquivo vazio." };
                }
                if (string.IsNullOrWhiteSpace(customerId))
                {
                    return new SessionFileUploadResponse { Success = false, Error = "CustomerId é obrigatório." };
                }

                var effectiveAgentId = agentId ?? string.Empty;
                if (string.IsNullOrWhiteSpace(effectiveAgentId))
                {
                    // With no agent given, the agent id is taken from the Padrao chat style, so a
                    // session can still be created for the upload.
                    effectiveAgentId = Core.Models.ChatPersonalization.GetAgentIdForStyle(Core.Models.ChatUIStyle.Padrao, null);
                }

                // May create a new session. Its id is returned in SessionId so later uploads and
                // messages can reuse it.
                sessionId = await EnsureSessionAsync(customerId, effectiveAgentId, sessionId);
                if (string.IsNullOrWhiteSpace(sessionId))
                {
                    return new SessionFileUploadResponse { Success = false, Error = "Não foi possível obter ou criar a sessão." };
                }

                // Etapa 1: POST /session-file
                var postPayload = new
                {
                    session_id = sessionId,
                    file_name = fileName,
                    type_file = typeFile ?? "text/plain"
                };
                // The declared type defaults to "text/plain", the same default used as the
                // Content-Type of the PUT below, so both requests describe the file the same way.
                var postJson = JsonConvert.SerializeObject(postPayload);
                var postContent = new StringContent(postJson, Encoding.UTF8, "application/json");

                using (var postRequest = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/session-file"))
                {
                    postRequest.Content = postContent;
                    postRequest.Headers.TryAddWithoutValidation("x-customer-id", customerId);
                    postRequest.Headers.TryAddWithoutValidation("Content-Type", "application/json");
                    ApplyAuthHeader(postRequest);

                    var postResponse = await _httpClient.SendAsync(postRequest);
                    var postResponseText = await postResponse.Content.ReadAsStringAsync();

                    // A 403, or a body containing a security keyword, gives a fixed friendly
                    // message. Otherwise the status and the extracted API message are shown, e.g.
                    // a 500 with {"message":"x"} gives "Erro ao registrar arquivo (500): x".
                    if (!postResponse.IsSuccessStatusCode)
                    {
                        var uploadMessage = postResponse.StatusCode == HttpStatusCode.Forbidden
                            || ResponseIndicaFalhaSeguranca(postResponseText)
                            ? "Arquivo com falha de segurança"
                            : $"Erro ao registrar arquivo ({(int)postResponse.StatusCode}): {TryGetErrorMessage(postResponseText)}";
                        return new SessionFileUploadResponse { Success = false, Error = postResponseText, Message = uploadMessage };
                    }

                    // A 2xx body that is not JSON throws here and is reported through the outer
                    // catch.
                    var jobj = JObject.Parse(postResponseText);
                    var presignedUrl = Core.Utils.DataTransformer.GetString(jobj, "presigned_url");
                    if (string.IsNullOrWhiteSpace(presignedUrl))
                    {
                        return new SessionFileUploadResponse { Success = false, Error = "Resposta sem presigned_url." };
                    }

                    // file_url: para POST /agent/invoke usamos formato S3 (s3://bucket/key) quando disponível; senão derivamos ou usamos presigned_url
                    string fileIdForInvoke = Core.Utils.DataTransformer.GetString(jobj, "id") ?? Core.Utils.DataTransformer.GetString(jobj, "file_id");
                    if (string.IsNullOrWhiteSpace(fileIdForInvoke))
                    {
                        var fileUrlFromResponse = Core.Utils.DataTransformer.GetString(jobj, "file_url") ?? Core.Utils.DataTransformer.GetString(jobj, "s3_uri");
                        if (string.IsNullOrWhiteSpace(fileUrlFromResponse))
                        {
                            // Derivar s3:// a partir da presigned URL (ex.: https://bucket.s3.region.amazonaws.com/key -> s3://bucket/key)
                            fileUrlFromResponse = TryPresignedUrlToS3Uri(presignedUrl) ?? presignedUrl;
                        }
                        // Whatever was chosen here becomes FileUrl in the result, which is the
                        // form SendMessageAsync forwards in "files".
                        fileIdForInvoke = fileUrlFromResponse;
                    }

                    // Etapa 2: PUT do conteúdo na presigned_url
                    var safePutUrl = GetValidatedUploadUrl(presignedUrl);
                    // Checked after the registration POST has already succeeded, so a rejected URL
                    // stops only the byte transfer.
                    if (safePutUrl == null)
                    {
                        return new SessionFileUploadResponse { Success = false, Error = "URL de upload inválida.", Message = "A URL retornada pelo servidor não é permitida para upload." };
                    }

                    // The declared type replaces any Content-Type on the content, so the stored
                    // object's type follows typeFile, or "text/plain" when it is null.
                    using (var putContent = new ByteArrayContent(fileBytes))
                    {
                        putContent.Headers.Remove("Content-Type");
                        putContent.Headers.TryAddWithoutValidation("Content-Type", typeFile ?? "text/plain");

                        // Sent without ApplyAuthHeader or x-customer-id, because access to the
                        // presigned URL comes from the URL itself. The proxy and 30-second timeout
                        // still apply.
                        var putResponse = await _httpClient.PutAsync(safePutUrl, putContent);
                        if (!putResponse.IsSuccessStatusCode)
                        {
                            // The body is read only on failure, so the fixed security message can
                            // be chosen from its text or from a 403.
                            var putBody = await putResponse.Content.ReadAsStringAsync();
                            var putMessage = putResponse.StatusCode == HttpStatusCode.Forbidden
                                || ResponseIndicaFalhaSeguranca(putBody)
                                ? "Arquivo com falha de segurança"
                                : $"Erro ao enviar arquivo ao armazenamento ({(int)putResponse.StatusCode}).";
                            return new SessionFileUploadResponse { Success = false, Error = putBody, Message = putMessage };
                        }
                    }

                    // Only the server's "id" or "file_id" counts here, so FileId can be null even
                    // when FileUrl was derived from a URL.
                    var fileId = Core.Utils.DataTransformer.GetString(jobj, "id") ?? Core.Utils.DataTransformer.GetString(jobj, "file_id");
                    return new SessionFileUploadResponse
                    {
                        Success = true,
                        SessionId = sessionId,
                        FileUrl = fileIdForInvoke,
                        FileId = fileId
                    };
                }
            }
            catch (Exception ex)
            {
                // Error keeps the full exception text for logs, while Message carries only its
                // short message for display.
                return new SessionFileUploadResponse { Success = false, Error = ex.ToString(), Message = ex.Message };
            }
        }

        /// <summary>
        /// Valida a URL de presigned PUT: apenas HTTPS, host S3 (s3.*.amazonaws.com ou *.s3.*.amazonaws.com), sem hosts internos.
        /// </summary>
        private static string GetValidatedUploadUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsAbsoluteUri) return null;
            if (!string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)) return null;
            var host = uri.Host ?? string.Empty;
            if (host.Length == 0) return null;
            // A literal IP host is refused even though it could never end in ".amazonaws.com", so
            // any numeric address is turned away early.
            if (IPAddress.TryParse(host, out _)) return null; // bloquear IPs literais
            var h = host.ToLowerInvariant();
            // Aceitar apenas endpoints S3 da AWS
            if (!h.EndsWith(".amazonaws.com", StringComparison.Ordinal)) return null;
            // The suffix alone would admit any AWS service, so an S3 label is also required,
            // either at the start of the host or inside it.
            if (!h.StartsWith("s3.", StringComparison.Ordinal) && h.IndexOf(".s3.", StringComparison.Ordinal) < 0) return null;
            // The normalized absolute form is what gets used for the PUT, not the raw string
            // received.
            return uri.AbsoluteUri;
        }

        /// <summary>
        /// Converte uma presigned URL em S3 URI (s3://bucket/key).
        /// Formato: https://bucket.s3.region.amazonaws.com/path
        /// </summary>
        private static string TryPresignedUrlToS3Uri(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return null;
            var trimmed = url.TrimStart();
            if (trimmed.StartsWith("s3://", StringComparison.OrdinalIgnoreCase)) return url.Trim();
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsAbsoluteUri) return null;
            if (!string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)) return null;
            var host = uri.Host ?? string.Empty;
            var hostLower = host.ToLowerInvariant();
            var idx = hostLower.IndexOf(".s3.", StringComparison.Ordinal);
            // An index of 0 would mean an empty bucket name, so only a positive index is accepted.
            if (idx <= 0 || !hostLower.EndsWith(".amazonaws.com", StringComparison.Ordinal)) return null;
            var bucket = host.Substring(0, idx);
            var path = uri.AbsolutePath ?? "/";
            if (path.Length <= 1) return null;
            return "s3://" + bucket + "/" + path.TrimStart('/');
        }

        // HTTP status codes extras PT-BR
        internal static string GetHttpStatusDescription(int statusCode)
        {
            // Portuguese text shown to users for the common statuses. Any other code, such as 429,
            // gives "Erro inesperado (código 429)."
            switch (statusCode)
            {
                case 400: return "Dados da requisição inválidos.";
                case 401: return "Autenticação expirada ou inválida.";
                case 403: return "Acesso negado.";
                case 404: return "Recurso não encontrado no servidor.";
                case 500: return "Erro interno do servidor.";
                case 502: return "Serviço de IA temporariamente inacessível.";
                case 503: return "Serviço temporariamente indisponível.";
                case 504: return "O servidor não respondeu a tempo.";
                default:  return $"Erro inesperado (código {statusCode}).";
            }
        }

        /// <summary>
        /// Detecta se a resposta indica falha de segurança/política ("forbidden", "segurança" ou "security" no texto).
        /// Usado para exibir mensagem amigável ao usuário.
        /// </summary>
        private static bool ResponseIndicaFalhaSeguranca(string responseText)
        {
            // A plain case-insensitive substring check anywhere in the body, so a word like
            // "Forbidden" or a JSON key containing "security" matches as well.
            if (string.IsNullOrWhiteSpace(responseText)) return false;
            var t = responseText.Trim();
            return t.IndexOf("segurança", StringComparison.OrdinalIgnoreCase) >= 0
                || t.IndexOf("security", StringComparison.OrdinalIgnoreCase) >= 0
                || t.IndexOf("forbidden", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Tenta extrair a mensagem amigável do body de erro retornado pela API.
        /// </summary>
        private static string TryGetErrorMessage(string json)
        {
            // Returns the API's "message" when the body has a non-empty one, and otherwise the
            // input unchanged, so blank or non-JSON bodies come back as they are.
            if (string.IsNullOrWhiteSpace(json)) return json;
            try
            {
                var error = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(json);
                if (!string.IsNullOrEmpty(error?.message)) return error.message;
            }
            catch { }
            return json;
        }

        /// <summary>
        /// Extrai o id da sessão do body da resposta de criação/listagem (POST /session, GET /session/user/{id}).
        /// </summary>
        private static string TryGetSessionId(string sessionResponseText)
        {
            // Key order is "id", then "Id", then "sessionId". Blank or unparsable text gives null
            // instead of throwing.
            if (string.IsNullOrWhiteSpace(sessionResponseText)) return null;
            try
            {
                var root = JObject.Parse(sessionResponseText);
                return Core.Utils.DataTransformer.GetString(root, "id") ?? Core.Utils.DataTransformer.GetString(root, "Id") ?? Core.Utils.DataTransformer.GetString(root, "sessionId");
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Envia feedback (like/dislike) de uma mensagem do agente para persistência.
        /// PATCH /message/{message_id}/feedback
        /// </summary>
        /// <param name="messageId">ID da mensagem retornado pela API.</param>
        /// <param name="feedback">"LIKE" ou "DISLIKE".</param>
        /// <param name="reason">Motivo/detalhe opcional.</param>
        public async Task<FeedbackResponse> SendFeedbackAsync(string messageId, string feedback, string reason = null)
        {
            // Only the message id is checked. The feedback value is sent as given, without
            // checking it against LIKE or DISLIKE.
            if (string.IsNullOrWhiteSpace(messageId))
            {
                return new FeedbackResponse { Success = false, Error = "ID da mensagem não disponível." };
            }

            try
            {
                // "reason" is added only when it is non-blank, and trimmed, so an empty reason
                // leaves the key out of the body.
                var payload = new JObject { ["feedback"] = feedback };
                if (!string.IsNullOrWhiteSpace(reason))
                    payload["reason"] = reason.Trim();
                var json = JsonConvert.SerializeObject(payload);
                // The id is concatenated into the path as given, without escaping.
                var url = _baseUrl + "/message/" + messageId + "/feedback";

                // Built with the HttpMethod constructor. Unlike the other calls, it carries only
                // the bearer token and no x-customer-id header.
                using (var request = new HttpRequestMessage(new HttpMethod("PATCH"), url))
                {
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                    ApplyAuthHeader(request);

                    var response = await _httpClient.SendAsync(request);
                    var responseText = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        return new FeedbackResponse { Success = true };
                    }

                    // On failure, the caller gets the extracted API message plus the numeric
                    // status. Exceptions below keep only their message.
                    var errorMsg = TryGetErrorMessage(responseText);
                    return new FeedbackResponse
                    {
                        Success = false,
                        Error = errorMsg,
                        HttpStatusCode = (int)response.StatusCode
                    };
                }
            }
            catch (Exception ex)
            {
                return new FeedbackResponse { Success = false, Error = ex.Message };
            }
        }

        /// <summary>
        /// Trata erros HTTP da API invoke_agent: extrai code/request_id/category do body de erro e mapeia para ChatResponse.
        /// </summary>
        private static ChatResponse BuildErrorResponse(HttpStatusCode statusCode, string responseText, string step)
        {
            // Message always becomes this Portuguese status description, while the raw body is
            // kept separately in Error for diagnosis.
            var statusCodeDesc = GetHttpStatusDescription((int)statusCode);
            var userMessage = responseText;
            string errorCode = null;
            string requestId = null;
            string category = null;

            try
            {
                // Reads optional "code", "request_id" and "category" fields from a JSON error
                // body. A body that is not JSON leaves them null.
                var root = JObject.Parse(responseText);
                userMessage = Core.Utils.DataTransformer.GetString(root, "message") ?? userMessage;
                errorCode = Core.Utils.DataTransformer.GetString(root, "code");
                requestId = Core.Utils.DataTransformer.GetString(root, "request_id");
                category = Core.Utils.DataTransformer.GetString(root, "category");
            }
            catch
            {
                try
                {
                    var error = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(responseText);
                    if (!string.IsNullOrEmpty(error?.message)) userMessage = error.message;
                }
                catch { }
            }

            // Fills in a code from the status only when the body supplied none. For example, 429
            // gives "RateLimitExceeded" and 504 gives "TimeoutError", while a 403 stays null.
            if (string.IsNullOrWhiteSpace(errorCode))
            {
                errorCode = statusCode == HttpStatusCode.BadRequest ? "InvalidPayload"
                    : statusCode == HttpStatusCode.Unauthorized ? "Unauthorized"
                    : statusCode == (HttpStatusCode)429 ? "RateLimitExceeded"
                    : statusCode == HttpStatusCode.InternalServerError ? "IAProcessingError"
                    : statusCode == HttpStatusCode.BadGateway ? "BadGateway"
                    : statusCode == HttpStatusCode.GatewayTimeout ? "TimeoutError"
                    : (string)null;
            }

            // HttpStatusCode, ErrorCode, RequestId and Category are set only here. The early
            // validation and exception paths of SendMessageAsync leave them unset.
            return new ChatResponse
            {
                Success = false,
                Message = statusCodeDesc,
                Error = responseText,
                HttpStatusCode = (int)statusCode,
                ErrorCode = errorCode,
                RequestId = requestId,
                Category = category
            };
        }
    }
}
