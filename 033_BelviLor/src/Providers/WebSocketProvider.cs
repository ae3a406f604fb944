/*
 * Keeps one client WebSocket connection to a chat backend and exchanges compact JSON envelopes of
 * the form {event, data} over it. The backend also defines plain response shapes whose JSON names
 * are mapped by Newtonsoft attributes. Callers run ConnectAsync first, then SubscribeSessionAsync,
 * then SendAgentRequestAsync, and finish with DisconnectAsync or Dispose. ConnectAsync starts a
 * background receive loop that reassembles fragmented frames and hands each message to
 * HandleMessage. HandleMessage routes the message by event name and either completes the
 * TaskCompletionSource a caller is awaiting or raises one of the public events. The caller
 * methods, the receive loop and Dispose all read and write the same socket, the connection and
 * subscription flags, and the pending completion sources.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Net.Security;
using System.Net.WebSockets;
using BelviLor.Core.Models;
using BelviLor.Core.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.Providers
{
    /// <summary>
    /// Internal shape for an agent reply; Newtonsoft fills the two properties from the JSON keys
    /// "content" and "message_id".
    /// </summary>
    internal class AgentResponse
    {
        [JsonProperty("content")]
        public string content { get; set; }

        [JsonProperty("message_id")]
        public string message_id { get; set; }
    }

    /// <summary>
    /// Internal shape for an error body whose only field comes from the JSON key "message".
    /// </summary>
    internal class ErrorResponse
    {
        [JsonProperty("message")]
        public string message { get; set; }
    }

    /// <summary>
    /// Chat result shape. Only the first four properties carry explicit JSON names; the rest are
    /// read and written by Newtonsoft under their C# property names.
    /// </summary>
    public class ChatResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        /// <summary>
        /// Filled from the JSON key "resposta", so a body that only has a "message" key leaves
        /// Message null.
        /// </summary>
        [JsonProperty("resposta")]
        public string Message { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// Filled from the JSON key "id_mensagem"; it is separate from AgentMessageId, which has no
        /// attribute.
        /// </summary>
        [JsonProperty("id_mensagem")]
        public string IdMensagem { get; set; }

        public string SessionId { get; set; }

        public string AgentMessageId { get; set; }

        public int? HttpStatusCode { get; set; }

        public string ErrorCode { get; set; }

        public string RequestId { get; set; }

        public string Category { get; set; }
    }

    /// <summary>
    /// Result of a session file upload; it has no JsonProperty attributes, so Newtonsoft uses the
    /// property names as they stand.
    /// </summary>
    public class SessionFileUploadResponse
    {
        public bool Success { get; set; }

        public string SessionId { get; set; }

        public string FileUrl { get; set; }

        public string FileId { get; set; }

        public string Error { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Feedback result; HttpStatusCode is nullable so a response that never reached HTTP can leave
    /// it unset.
    /// </summary>
    public class FeedbackResponse
    {
        public bool Success { get; set; }

        public string Error { get; set; }

        public int? HttpStatusCode { get; set; }
    }

    /// <summary>
    /// Wraps one ClientWebSocket at a time. Every outgoing call goes through EmitAsync, and every
    /// incoming frame goes through the receive loop and then HandleMessage.
    /// </summary>
    public class WebSocketProvider : IDisposable
    {
        // =====================================================================
        // CONSTANTS
        // =====================================================================
        private const string EventConnected = "connected";
        /// <summary>
        /// Incoming event names are matched against these constants by an ordinal, case-sensitive
        /// switch in HandleMessage, so any other spelling or case from the server is ignored.
        /// </summary>
        private const string EventError = "error";
        private const string EventSessionSubscribed = "session:subscribed";
        private const string EventSessionUnsubscribed = "session:unsubscribed";
        /// <summary>
        /// The outgoing request is "list:sessions", but the server's reply is matched as
        /// "sessions:list"; the two words are reversed.
        /// </summary>
        private const string EventListSessions = "list:sessions";
        private const string EventSessionsList = "sessions:list";
        private const string EventSubscribeSession = "subscribe:session";
        private const string EventUnsubscribeSession = "unsubscribe:session";
        private const string EventAgentRequest = "agent:request";
        private const string EventAgentResponse = "agent:response";
        private const string EventAgentMessage = "agent:message";
        private const string EventAgentFinal = "agent:final";
        private const string EventAgentChunk = "agent:chunk";
        private const string EventMessage = "message";
        private const string EventFileScanStatus = "file:scan-status";
        private const string EventFileScanComplete = "file:scan-complete";
        private const string EventFileScanClean = "file:scan-clean";
        private const string EventFileScanThreat = "file:scan-threat";
        private const string EventFileScanError = "file:scan-error";
        /// <summary>
        /// BuildWsUri appends this path to the host and port only, so any path already in the base
        /// URL is dropped.
        /// </summary>
        private const string WsPath = "/api/v1/ws";
        /// <summary>
        /// Limits only the opening handshake in ConnectAsync; a receive or send later on has no
        /// such limit.
        /// </summary>
        private const int ConnectTimeoutSeconds = 8;

        // =====================================================================
        // FIELDS
        // =====================================================================
        private ClientWebSocket _ws;
        /// <summary>
        /// Cancels the current receive loop. A new source is created each time StartReceiveLoop
        /// runs, and CloseExistingConnectionAsync and Dispose cancel it.
        /// </summary>
        private CancellationTokenSource _receiveCts;

        private readonly string _wsBaseUrl;
        private readonly AIChatConfig _proxyConfig;
        private string _subscribedSessionId;
        private bool _isSubscribed;
        /// <summary>
        /// SubscribeSessionAsync creates this and awaits it. The receive loop completes it from
        /// HandleSessionSubscribed. RunContinuationsAsynchronously keeps the awaiting caller's
        /// continuation off the receive loop thread.
        /// </summary>
        private TaskCompletionSource<bool> _subscriptionTcs;
        /// <summary>
        /// Holds the id that SubscribeSessionAsync asked for, so HandleSessionSubscribed can check
        /// it against the id in the server's confirmation.
        /// </summary>
        private string _pendingSubscriptionSessionId;
        /// <summary>
        /// Replaced on every IsSessionListedAsync call and completed when the "sessions:list" event
        /// arrives with a data object.
        /// </summary>
        private TaskCompletionSource<JObject> _listSessionsTcs;
        private bool _disposed;
        /// <summary>
        /// ClientWebSocket allows only one send in flight at a time, so EmitAsync holds this
        /// one-slot semaphore around each SendAsync.
        /// </summary>
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

        // =====================================================================
        // STATE
        // =====================================================================
        public bool IsConnected => _isConnected;
        /// <summary>
        /// Requires both the flag and a non-empty id. OnDisconnected clears only the flag, yet this
        /// property still reports false after a dropped connection.
        /// </summary>
        public bool IsSubscribed => _isSubscribed && !string.IsNullOrEmpty(_subscribedSessionId);
        private bool _isConnected;
        /// <summary>
        /// Starts as a random local id, and the server's "connected" event overwrites it when that
        /// event carries a socketId.
        /// </summary>
        private string _socketId;

        // =====================================================================
        // EVENTS
        // =====================================================================
        public event EventHandler<AgentResponseEventArgs> AgentResponseReceived;
        public event EventHandler<WebSocketConnectionEventArgs> ConnectionStateChanged;
        public event EventHandler<WebSocketErrorEventArgs> ErrorOccurred;
        public event EventHandler<FileScanResultEventArgs> FileScanResultReceived;

        // =====================================================================
        // CONSTRUCTOR
        // =====================================================================
        public WebSocketProvider(string wsBaseUrl, AIChatConfig config = null)
        {
            // The base URL is not checked here. A malformed or null value first throws in
            // BuildWsUri, which ConnectAsync calls outside its try block, so that exception is not
            // wrapped.
            _wsBaseUrl = wsBaseUrl;
            _proxyConfig = config;
        }

        /// <summary>
        /// Deriva a URL WebSocket a partir da URL base da API (HTTPS → WSS).
        /// </summary>
        public static string DeriveWebSocketUrl(string apiBaseUrl)
        {
            // A null, empty or whitespace input returns null and does not throw; any other string
            // must parse as an absolute Uri.
            if (string.IsNullOrWhiteSpace(apiBaseUrl))
            {
                return null;
            }

            var uri = new Uri(apiBaseUrl);
            var scheme = uri.Scheme == "https" ? "wss" : "ws";
            var portSegment = uri.IsDefaultPort ? "" : $":{uri.Port}";
            return $"{scheme}://{uri.Host}{portSegment}";
        }

        // =====================================================================
        // CONNECTION MANAGEMENT
        // =====================================================================

        /// <summary>
        /// Conecta ao servidor WebSocket passando o JWT como query-string.
        /// A conexão fica pronta após o handshake HTTP 101 bem-sucedido.
        /// </summary>
        public async Task ConnectAsync(string jwtToken)
        {
            // Stops the old receive loop and closes the old socket first, so at most one loop
            // reads from _ws and the old socket's events cannot clear the flags set below.
            await CloseExistingConnectionAsync();
            _isSubscribed = false;
            _isConnected = false;
            _subscribedSessionId = null;
            _socketId = null;

            // Built before the try block, so a bad base URL propagates as the Uri exception
            // itself.
            var uri = BuildWsUri(jwtToken);

            try
            {
                // A ClientWebSocket cannot be reconnected once it has been used, so each
                // connection attempt needs a new instance.
                _ws = new ClientWebSocket();

                // Configurar proxy se habilitado
                if (_proxyConfig?.UseProxy == true && !string.IsNullOrWhiteSpace(_proxyConfig.ProxyHost))
                {
                    // A ProxyPort of zero or below falls back to 8080. For example, a host of "
                    // proxy " with port 0 gives a WebProxy for "proxy" on 8080.
                    var proxyPort = _proxyConfig.ProxyPort > 0 ? _proxyConfig.ProxyPort : 8080;
                    var proxy = new WebProxy(_proxyConfig.ProxyHost.Trim(), proxyPort);
                    proxy.BypassProxyOnLocal = false;

                    if (!string.IsNullOrEmpty(_proxyConfig.ProxyUser))
                    {
                        // Credentials are attached only when a user name is present; a null
                        // password is sent as an empty string.
                        proxy.Credentials = new NetworkCredential(
                            _proxyConfig.ProxyUser,
                            _proxyConfig.ProxyPassword ?? string.Empty);
                    }

                    _ws.Options.Proxy = proxy;
                }

                // The source cancels after 8 seconds. The resulting cancellation exception is
                // caught below and wrapped like any other connect failure.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(ConnectTimeoutSeconds)))
                {
                    await _ws.ConnectAsync(uri, cts.Token);
                }

                // The flags and the socket id are set only after the handshake succeeds, so a
                // failed attempt leaves IsConnected false.
                _isConnected = true;
                // Format "N" gives 32 hex digits with no hyphens, and the first 12 are kept as a
                // short local id.
                _socketId = Guid.NewGuid().ToString("N").Substring(0, 12);
                // Raised before the receive loop starts, so handlers see this connected notice
                // before any server event is dispatched.
                ConnectionStateChanged?.Invoke(this, new WebSocketConnectionEventArgs
                {
                    IsConnected = true,
                    SocketId = _socketId
                });

                StartReceiveLoop();
            }
            catch (Exception ex)
            {
                // The failed socket is disposed and nulled, so later calls fail the `_ws == null`
                // check instead of using a half-open instance.
                if (_ws != null)
                {
                    _ws.Dispose();
                    _ws = null;
                }
                throw new InvalidOperationException("Não foi possível conectar ao servidor de comunicação em tempo real.", ex);
            }
        }

        private Uri BuildWsUri(string jwtToken)
        {
            var baseUri = new Uri(_wsBaseUrl);
            var scheme = baseUri.Scheme == "https" || baseUri.Scheme == "wss" ? "wss" : "ws";
            var portSegment = baseUri.IsDefaultPort ? "" : $":{baseUri.Port}";
            return new Uri($"{scheme}://{baseUri.Host}{portSegment}{WsPath}?token={jwtToken}");
        }

        // =====================================================================
        // SESSION MANAGEMENT
        // =====================================================================

        /// <summary>
        /// Assina uma sessão para receber respostas do agente.
        /// Deve ser chamado ANTES de qualquer SendAgentRequestAsync.
        /// </summary>
        public async Task SubscribeSessionAsync(string sessionId)
        {
            // Relies on the local connected flag, which OnDisconnected clears when the loop sees a
            // close frame or a transport error.
            if (_ws == null || !_isConnected)
            {
                throw new InvalidOperationException("WebSocket not connected");
            }

            // Set before the subscribe event is sent, so a confirmation that arrives at once can
            // already be matched against it.
            _pendingSubscriptionSessionId = sessionId;
            _subscriptionTcs = new TaskCompletionSource<bool>(
                TaskCreationOptions.RunContinuationsAsynchronously);

            // Fails with InvalidOperationException from EmitAsync if the socket is no longer open,
            // and that exception reaches the caller.
            await EmitAsync(EventSubscribeSession, new JObject
            {
                ["sessionId"] = sessionId
            });

            // If no matching "session:subscribed" arrives within 10 seconds, the method throws.
            // The subscription fields stay as they were, so SendAgentRequestAsync keeps refusing.
            var subscribeTimeout = Task.Delay(10000);
            var completedTask = await Task.WhenAny(_subscriptionTcs.Task, subscribeTimeout);
            if (completedTask == subscribeTimeout)
            {
                throw new TimeoutException("subscribe:session timeout (10s)");
            }

            // Recorded only after the server confirms the subscription. SendAgentRequestAsync
            // checks this id against the session it is asked to send to.
            _subscribedSessionId = sessionId;
            _isSubscribed = true;

            // Validação defensiva em background
            ValidateSubscriptionAsync(sessionId);
        }

        /// <summary>
        /// Envia uma requisição do agente via WebSocket.
        /// Requer subscribeSessionAsync() prévio.
        /// </summary>
        public async Task SendAgentRequestAsync(string sessionId, string message,
            string[] files, object userContext = null)
        {
            if (_ws == null || !_isConnected)
            {
                throw new InvalidOperationException("WebSocket not connected");
            }

            // The session passed in must match the subscribed one, ignoring case. For example, a
            // subscription to "ABC" allows a request for "abc", but a request for another id
            // throws.
            if (!_isSubscribed || string.IsNullOrWhiteSpace(_subscribedSessionId) ||
                !string.Equals(_subscribedSessionId, sessionId, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("WebSocket not subscribed to the requested session");
            }

            var payload = new JObject
            {
                ["sessionId"] = sessionId,
                ["message"] = message
            };

            // The "files" key is left out entirely when the array is null or empty, and is never
            // sent as an empty array.
            if (files != null && files.Length > 0)
            {
                payload["files"] = new JArray(files);
            }

            // A caller-supplied context is serialized with Newtonsoft as it is. Without one, the
            // payload carries {"page":"/test"}.
            payload["userContext"] = userContext != null
                ? JToken.FromObject(userContext)
                : new JObject { ["page"] = "/test" };

            await EmitAsync(EventAgentRequest, payload);
        }

        /// <summary>
        /// Cancela a assinatura da sessão atual.
        /// </summary>
        public async Task UnsubscribeSessionAsync()
        {
            // Sends the unsubscribe only when there is a connection and a session. It does not
            // wait for "session:unsubscribed".
            if (_ws != null && _isConnected && !string.IsNullOrEmpty(_subscribedSessionId))
            {
                try
                {
                    await EmitAsync(EventUnsubscribeSession, new JObject
                    {
                        ["sessionId"] = _subscribedSessionId
                    });
                }
                catch (Exception)
                {
                    // Best-effort: não falhar se o unsubscribe não for confirmado
                }
            }

            // Local subscription state is cleared even if the send failed or was skipped, so later
            // agent requests need a new subscribe.
            _isSubscribed = false;
            _subscribedSessionId = null;
        }

        /// <summary>
        /// Desconecta do servidor WebSocket.
        /// </summary>
        public async Task DisconnectAsync()
        {
            // Unsubscribing goes first because EmitAsync needs an open socket; after
            // CloseExistingConnectionAsync, nothing can be sent.
            await UnsubscribeSessionAsync();
            await CloseExistingConnectionAsync();
        }

        // =====================================================================
        // INTERNAL: EMIT (envia JSON via frame de texto)
        // =====================================================================

        /// <summary>
        /// Envia um evento JSON no formato { event, data } via frame de texto WebSocket.
        /// Lança InvalidOperationException se a conexão não estiver aberta.
        /// </summary>
        private async Task EmitAsync(string eventName, JToken data)
        {
            // Checks the socket's real state rather than _isConnected, so a socket the server has
            // already closed is rejected here even if the flag is still set.
            if (_ws == null || _ws.State != WebSocketState.Open)
            {
                throw new InvalidOperationException("WebSocket não está conectado");
            }

            // A null data becomes an empty object, so every envelope carries a "data" key.
            var envelope = new JObject
            {
                ["event"] = eventName,
                ["data"] = data ?? new JObject()
            };

            // Serialization and UTF-8 encoding happen before the lock is taken, so the lock is
            // held only for the send itself.
            var payload = JsonConvert.SerializeObject(envelope, Formatting.None);
            var bytes = Encoding.UTF8.GetBytes(payload);

            await _sendLock.WaitAsync();
            try
            {
                // Sends the whole payload as one text frame. CancellationToken.None means a
                // stalled send keeps _sendLock until the socket fails or is aborted.
                await _ws.SendAsync(
                    new ArraySegment<byte>(bytes),
                    WebSocketMessageType.Text,
                    endOfMessage: true,
                    cancellationToken: CancellationToken.None);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        // =====================================================================
        // INTERNAL: VALIDAÇÃO DE ASSINATURA
        // =====================================================================

        private async Task ValidateSubscriptionAsync(string sessionId)
        {
            // Any failure of the listing request is caught here, because the call from
            // SubscribeSessionAsync is not awaited and nothing else would observe it.
            try
            {
                await IsSessionListedAsync(sessionId);
            }
            catch (Exception)
            {
                // Falha silenciosa — não afeta o fluxo principal
            }
        }

        /// <summary>
        /// Asks the server for its session list and reports whether sessionId is in it. The
        /// completion source is replaced on each call, so only the latest call receives the reply.
        /// </summary>
        private async Task<bool> IsSessionListedAsync(string sessionId)
        {
            _listSessionsTcs = new TaskCompletionSource<JObject>(
                TaskCreationOptions.RunContinuationsAsynchronously);

            await EmitAsync(EventListSessions, new JObject());

            var timeout = Task.Delay(5000);
            // Returns false after 5 seconds with no "sessions:list" reply; the completion source
            // is left pending.
            if (await Task.WhenAny(_listSessionsTcs.Task, timeout) == timeout)
            {
                return false;
            }

            // The task has already completed at this point, so Result returns at once without
            // blocking.
            var response = _listSessionsTcs.Task.Result;
            // Prefers "subscribedSessions" and falls back to "sessions". For example,
            // {"sessions":["s1","S2"]} with sessionId "s2" is found on the second entry.
            var sessionsArray = (response?["subscribedSessions"] as JArray)
                             ?? (response?["sessions"] as JArray);

            if (sessionsArray == null || sessionsArray.Count == 0)
            {
                return false;
            }

            // Entries that turn into a blank string are skipped, and the comparison ignores case.
            foreach (var item in sessionsArray)
            {
                var id = DataTransformer.SafeTokenString(item);
                if (string.IsNullOrWhiteSpace(id))
                {
                    continue;
                }
                if (string.Equals(id, sessionId, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        // =====================================================================
        // INTERNAL: LOOP DE RECEBIMENTO (BACKGROUND THREAD)
        // =====================================================================

        private void StartReceiveLoop()
        {
            // Each loop gets its own source, replacing any earlier one that
            // CloseExistingConnectionAsync has already cancelled.
            _receiveCts = new CancellationTokenSource();
            // The task is started and not awaited. Its lifetime ends through the cancellation
            // token, a close frame or a transport error.
            Task.Run(async () =>
            {
                // One 64 KiB buffer is reused for every read. A larger message arrives as several
                // results, and the inner loop below joins them.
                var buffer = new byte[65536];
                // Both conditions are checked again before every message, so a socket replaced or
                // nulled by another call ends the loop.
                while (!_receiveCts.IsCancellationRequested &&
                       _ws != null && _ws.State == WebSocketState.Open)
                {
                    try
                    {
                        var result = await _ws.ReceiveAsync(
                            new ArraySegment<byte>(buffer),
                            _receiveCts.Token);

                        var sb = new StringBuilder();
                        // One decoder is used for the whole message, so a multi-byte UTF-8
                        // character split across two fragments is decoded correctly.
                        var decoder = Encoding.UTF8.GetDecoder();
                        // Sized for the largest number of characters a full buffer can decode to,
                        // so each fragment's decoded text always fits.
                        var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
                        // Passing EndOfMessage as flush makes the decoder emit any bytes it was
                        // holding only on the last fragment.
                        var charCount = decoder.GetChars(buffer, 0, result.Count, chars, 0, result.EndOfMessage);
                        sb.Append(chars, 0, charCount);
                        while (!result.EndOfMessage)
                        {
                            result = await _ws.ReceiveAsync(
                                new ArraySegment<byte>(buffer),
                                _receiveCts.Token);
                            charCount = decoder.GetChars(buffer, 0, result.Count, chars, 0, result.EndOfMessage);
                            sb.Append(chars, 0, charCount);
                        }

                        // Checked after reassembly. A close frame raises a disconnected notice and
                        // ends the loop without trying to parse anything.
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            OnDisconnected("server_close");
                            break;
                        }

                        var raw = sb.ToString();
                        // Empty text messages are dropped before parsing.
                        if (!string.IsNullOrEmpty(raw))
                        {
                            HandleMessage(raw);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation comes from CloseExistingConnectionAsync or Dispose. The
                        // loop exits without raising ConnectionStateChanged, because those callers
                        // manage the state themselves.
                        break;
                    }
                    catch (WebSocketException)
                    {
                        // A transport failure raises a disconnected notice and stops the loop.
                        // Nothing reconnects automatically; the caller has to call ConnectAsync
                        // again.
                        OnDisconnected("transport_error");
                        break;
                    }
                    catch (Exception)
                    {
                        // Não derrubar o loop por erro em um frame específico
                    }
                }
            });
        }

        /// <summary>
        /// Parses one complete text message and dispatches it. Anything that is not a JSON object,
        /// or that has no "event" string, is dropped without notice.
        /// </summary>
        private void HandleMessage(string raw)
        {
            JObject envelope;
            try
            {
                envelope = JObject.Parse(raw);
            }
            catch (Exception)
            {
                return;
            }

            var eventName = DataTransformer.GetString(envelope, "event");
            // Data is null when the key is missing or is not an object. Each handler below checks
            // for null before reading from it.
            var data = envelope["data"] as JObject;
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            switch (eventName)
            {
                // Replaces the locally generated socket id only when the server sends a non-empty
                // one.
                case EventConnected:
                {
                    var socketId = DataTransformer.GetString(data, "socketId");
                    if (!string.IsNullOrEmpty(socketId))
                    {
                        _socketId = socketId;
                    }
                    break;
                }
                case EventSessionSubscribed:
                    HandleSessionSubscribed(data);
                    break;
                // A server-side unsubscribe clears both subscription fields, so IsSubscribed
                // becomes false and agent requests are refused.
                case EventSessionUnsubscribed:
                    _isSubscribed = false;
                    _subscribedSessionId = null;
                    break;
                // TrySetResult ignores a reply that arrives after a result was already set, and a
                // null data object leaves the waiting call to time out.
                case EventSessionsList:
                    if (data != null)
                    {
                        _listSessionsTcs?.TrySetResult(data);
                    }
                    break;
                // Five event names share one handler. The EventName set on the arguments lets
                // subscribers tell a chunk from a final answer.
                case EventAgentMessage:
                case EventAgentResponse:
                case EventAgentFinal:
                case EventAgentChunk:
                case EventMessage:
                    HandleAgentResponse(eventName, data);
                    break;
                // All five scan events go to the same handler, and subscribers tell them apart by
                // ScanStatus and the other fields.
                case EventFileScanComplete:
                case EventFileScanStatus:
                case EventFileScanThreat:
                case EventFileScanClean:
                case EventFileScanError:
                    HandleFileScanResult(eventName, data);
                    break;
                // A server "error" event is also turned into a user-facing error message.
                case EventError:
                    HandleServerError(data);
                    break;
            }
        }

        /// <summary>
        /// Completes the pending subscribe when nothing is pending, when the reply names no
        /// session, or when the ids match ignoring case. A reply that names a different session is
        /// ignored, which leaves the caller to time out.
        /// </summary>
        private void HandleSessionSubscribed(JObject data)
        {
            var subscribedSessionId = ExtractSessionId(data);
            if (string.IsNullOrWhiteSpace(_pendingSubscriptionSessionId) ||
                string.IsNullOrWhiteSpace(subscribedSessionId) ||
                string.Equals(_pendingSubscriptionSessionId, subscribedSessionId, StringComparison.OrdinalIgnoreCase))
            {
                _subscriptionTcs?.TrySetResult(true);
            }
        }

        /// <summary>
        /// Turns an agent event into AgentResponseEventArgs. The payload is normalized first,
        /// because some messages wrap their content one level deeper.
        /// </summary>
        private void HandleAgentResponse(string eventName, JObject data)
        {
            if (data == null)
            {
                return;
            }

            data = NormalizeAgentPayload(data);

            var response = new AgentResponseEventArgs
            {
                EventName = eventName,
                RequestId = DataTransformer.GetString(data, "requestId"),
                SessionId = DataTransformer.GetString(data, "sessionId")
            };

            // A missing status defaults to "success".
            response.Status = DataTransformer.GetString(data, "status") ?? "success";
            response.Content = DataTransformer.GetRawString(data, "content");
            response.Citations = data["citations"] as JArray;
            response.MessageId = DataTransformer.GetString(data, "messageId")
                                 ?? DataTransformer.GetString(data, "message_id");
            // The constants are used here as key names, so this reads data["error"]["code"] and
            // data["error"]["message"]. A missing "error" object leaves both fields null.
            response.ErrorCode = DataTransformer.GetString(data[EventError] as JObject, "code");
            response.ErrorMessage = DataTransformer.GetString(data[EventError] as JObject, EventMessage);
            // A "retryable" value that cannot be converted to bool throws out of HandleMessage,
            // and the receive loop's general catch then drops this frame.
            response.Retryable = data[EventError]?["retryable"]?.Value<bool>() ?? false;
            // A missing isFinal counts as true, so a payload without the flag is treated as the
            // last part of the reply.
            response.IsFinal = data["isFinal"]?.Value<bool>() ?? true;
            response.ChunkIndex = data["chunkIndex"]?.Value<int>();
            response.IsThinking = data["isThinking"]?.Value<bool>() ?? false;
            response.Step = DataTransformer.GetString(data, "step");
            response.Label = DataTransformer.GetString(data, "label");
            response.ActionGroupName = DataTransformer.GetString(data, "actionGroupName");

            // Takes "tokens" first and then "metrics", and in either one reads "input" or
            // "inputTokens". For example, {"metrics":{"inputTokens":12}} gives InputTokens 12 and
            // OutputTokens null.
            var tokensToken = data["tokens"] ?? data["metrics"];
            if (tokensToken != null)
            {
                response.InputTokens = tokensToken["input"]?.Value<int>()
                                    ?? tokensToken["inputTokens"]?.Value<int>();
                response.OutputTokens = tokensToken["output"]?.Value<int>()
                                     ?? tokensToken["outputTokens"]?.Value<int>();
            }

            // Raised on the receive loop thread, and raised once for each chunk as well as for the
            // final message.
            AgentResponseReceived?.Invoke(this, response);
        }

        /// <summary>
        /// Raises ErrorOccurred for a server error event. A null data object means no event is
        /// raised at all.
        /// </summary>
        private void HandleServerError(JObject data)
        {
            if (data == null) return;
            var code = DataTransformer.GetString(data, "code") ?? "unknown";
            var message = DataTransformer.GetString(data, "message") ?? "Unknown error";
            var sessionId = ExtractSessionId(data);

            // Só desfaz a assinatura se o backend sinaliza REQUEST_FAILED com "Not subscribed".
            if (string.Equals(code, "REQUEST_FAILED", StringComparison.OrdinalIgnoreCase) &&
                message.IndexOf("Not subscribed", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                _isSubscribed = false;
                _subscribedSessionId = null;
            }

            // The text passed to subscribers comes only from the error code; the server's own
            // message is used only for the "Not subscribed" check above.
            var userMessage = MapWebSocketErrorCode(code);

            ErrorOccurred?.Invoke(this, new WebSocketErrorEventArgs
            {
                Code = code,
                Message = userMessage,
                SessionId = sessionId
            });
        }

        /// <summary>
        /// Matches codes ignoring case; every unrecognized code, including the "unknown" default,
        /// gets the generic text.
        /// </summary>
        private static string MapWebSocketErrorCode(string code)
        {
            if (string.Equals(code, "SUBSCRIBE_FAILED", StringComparison.OrdinalIgnoreCase))
            {
                return "Não foi possível conectar à sessão.";
            }
            if (string.Equals(code, "REQUEST_FAILED", StringComparison.OrdinalIgnoreCase))
            {
                return "Não foi possível processar a solicitação.";
            }
            return "Erro inesperado na comunicação.";
        }

        /// <summary>
        /// Picks the object that holds the agent fields. If the top level already has content,
        /// status or error, it is used as it is. Otherwise the first object found under "data",
        /// "response" or "payload", in that order, is used. For example, {"data":{"content":"hi"}}
        /// yields {"content":"hi"}.
        /// </summary>
        private static JObject NormalizeAgentPayload(JObject data)
        {
            if (data == null)
            {
                return null;
            }

            if (data["content"] != null ||
                data["status"] != null ||
                data[EventError] != null)
            {
                return data;
            }

            var inner = data["data"] as JObject;
            if (inner != null)
            {
                return inner;
            }

            var response = data["response"] as JObject;
            if (response != null)
            {
                return response;
            }

            var payload = data["payload"] as JObject;
            if (payload != null)
            {
                return payload;
            }

            return data;
        }

        /// <summary>
        /// Tries a scalar "sessionId", then a scalar "session_id", then the first element of a
        /// "sessionId" array, then the first element of "sessions". For example,
        /// {"sessions":["a","b"]} yields "a".
        /// </summary>
        private static string ExtractSessionId(JObject data)
        {
            if (data == null)
            {
                return null;
            }

            // A JSON null is also a JValue, so {"sessionId":null} returns null here and never
            // reaches the fallbacks below.
            if (data["sessionId"] is JValue scalarSessionId)
                return scalarSessionId.Value?.ToString();

            if (data["session_id"] is JValue scalarSessionIdSnake)
                return scalarSessionIdSnake.Value?.ToString();

            if (data["sessionId"] is JArray arraySessionId && arraySessionId.Count > 0)
                return DataTransformer.SafeTokenString(arraySessionId[0]);

            if (data["sessions"] is JArray sessionsArray && sessionsArray.Count > 0)
                return DataTransformer.SafeTokenString(sessionsArray[0]);

            // Reached only when none of the shapes above matched, such as an object under
            // "sessionId" or an empty array.
            return DataTransformer.GetString(data, "sessionId");
        }

        /// <summary>
        /// Copies the scan fields into FileScanResultEventArgs. A payload without data is dropped
        /// and raises no event.
        /// </summary>
        private void HandleFileScanResult(string eventName, JObject data)
        {
            if (data == null)
                return;

            var result = new FileScanResultEventArgs
            {
                FileId = DataTransformer.GetString(data, "fileId"),
                SessionId = DataTransformer.GetString(data, "sessionId"),
                PartnerId = DataTransformer.GetString(data, "partnerId"),
                FileName = DataTransformer.GetString(data, "fileName"),
                ScanStatus = DataTransformer.GetString(data, "scanStatus"),
                UploadStatus = DataTransformer.GetString(data, "uploadStatus")
            };

            var timestampToken = data["timestamp"];
            if (timestampToken != null)
            {
                // A timestamp that cannot be converted to long throws out of HandleMessage, and
                // the receive loop then drops this frame.
                result.Timestamp = timestampToken.Value<long>();
            }

            FileScanResultReceived?.Invoke(this, result);
        }

        // =====================================================================
        // INTERNAL: CONNECTION STATE
        // =====================================================================

        private void OnDisconnected(string reason)
        {
            // Clears the flags but leaves _ws in place; the next ConnectAsync or DisconnectAsync
            // closes and disposes it.
            _isConnected = false;
            _isSubscribed = false;
            ConnectionStateChanged?.Invoke(this, new WebSocketConnectionEventArgs
            {
                IsConnected = false,
                SocketId = null
            });
        }

        /// <summary>
        /// Cancels the receive loop before closing, so the loop's pending ReceiveAsync ends by
        /// cancellation rather than through the disconnect path.
        /// </summary>
        private async Task CloseExistingConnectionAsync()
        {
            _receiveCts?.Cancel();

            if (_ws != null)
            {
                // A close handshake is sent only while the socket is Open or CloseReceived, and it
                // is limited to 3 seconds. Errors are ignored, because the socket is disposed
                // right after either way.
                if (_ws.State == WebSocketState.Open ||
                    _ws.State == WebSocketState.CloseReceived)
                {
                    try
                    {
                        using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(3)))
                        {
                            await _ws.CloseAsync(
                                WebSocketCloseStatus.NormalClosure,
                                "disconnect",
                                cts.Token);
                        }
                    }
                    catch (Exception)
                    {
                        // Best-effort close
                    }
                }
                // The socket is disposed in every state, including after a failed or skipped
                // close.
                _ws.Dispose();
                _ws = null;
            }

            // The subscription fields are left untouched here; ConnectAsync and DisconnectAsync
            // clear them separately.
            _isConnected = false;
        }

        // =====================================================================
        // DISPOSE
        // =====================================================================

        public void Dispose()
        {
            // Repeated calls return at once, so only the first call closes the socket.
            if (_disposed) return;
            _disposed = true;

            _isSubscribed = false;
            _isConnected = false;
            _subscribedSessionId = null;

            // Stops the receive loop before the socket is closed and disposed underneath it.
            _receiveCts?.Cancel();

            if (_ws != null)
            {
                try
                {
                    // Closes only an Open socket and blocks the calling thread on the close with
                    // no timeout. Any error is ignored, and the socket is then disposed.
                    if (_ws.State == WebSocketState.Open)
                    {
                        _ws.CloseAsync(
                            WebSocketCloseStatus.NormalClosure,
                            "dispose",
                            CancellationToken.None).GetAwaiter().GetResult();
                    }
                }
                catch { }
                _ws.Dispose();
                _ws = null;
            }
        }
    }
}
