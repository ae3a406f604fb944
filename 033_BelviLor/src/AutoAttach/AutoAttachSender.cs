/*
 * Sends a chat message with file URLs either over a WebSocket or over HTTP, and lets WebSocket
 * events complete waits that callers are blocked on. Two single-slot waits share one lock: a
 * pending agent response that SendAsync awaits and TryCompletePendingResponse fills, and a pending
 * scan result that WaitForFileScanAsync awaits and NotifyFileScanResult fills. The WebSocket route
 * is taken only when the socket is connected and the target session is the current one. Otherwise
 * the HTTP provider is called. Event handlers outside this class must call the Notify/TryComplete
 * methods for the waits to finish.
 */
using System;
using System.Threading.Tasks;
using BelviLor.Core.Models;
using BelviLor.Providers;

namespace BelviLor.AutoAttach
{
    /// <summary>
    /// Implementação de IAutoAttachSender: envio pelo canal WebSocket quando conectado e para a sessão pedida,
    /// com fallback HTTP caso contrário.
    /// </summary>
    public class AutoAttachSender : IAutoAttachSender
    {
        private readonly ChatProvider _httpProvider;
        private readonly Func<WebSocketProvider> _getWebSocketProvider;
        private readonly Func<AIChatConfig> _getConfig;
        private readonly Func<string> _getCurrentSessionId;
        /// <summary>
        /// Holds at most one outstanding WebSocket send; a newer send replaces it.
        /// </summary>
        private TaskCompletionSource<ChatResponse> _pendingTcs;
        private TaskCompletionSource<FileScanResultEventArgs> _scanTcs;
        private string _pendingScanFileId;
        /// <summary>
        /// Two minutes in milliseconds for a WebSocket reply before a Timeout response is returned.
        /// </summary>
        private const int TimeoutMs = 120_000;
        private readonly object _lock = new object();

        public AutoAttachSender(
            ChatProvider httpProvider,
            Func<WebSocketProvider> getWebSocketProvider,
            Func<AIChatConfig> getConfig,
            Func<string> getCurrentSessionId)
        {
            _httpProvider = httpProvider ?? throw new ArgumentNullException(nameof(httpProvider));
            _getWebSocketProvider = getWebSocketProvider;
            _getConfig = getConfig ?? throw new ArgumentNullException(nameof(getConfig));
            _getCurrentSessionId = getCurrentSessionId ?? throw new ArgumentNullException(nameof(getCurrentSessionId));
        }

        /// <summary>
        /// Aguarda o resultado da varredura de antivírus (evento <c>storage:file-scan-result</c>) para o arquivo
        /// recém-enviado. Retorna <c>null</c> se o timeout estourar antes da notificação.
        /// </summary>
        public async Task<FileScanResultEventArgs> WaitForFileScanAsync(string fileId, int timeoutMs = 300_000)
        {
            // Each call replaces the previous scan wait, so only the most recent file id can be
            // matched.
            TaskCompletionSource<FileScanResultEventArgs> tcs;
            lock (_lock)
            {
                _pendingScanFileId = fileId;
                // Continuations run asynchronously so that TrySetResult, called inside the lock in
                // NotifyFileScanResult, does not run the awaiting code while the lock is held.
                _scanTcs = new TaskCompletionSource<FileScanResultEventArgs>(
                    TaskCreationOptions.RunContinuationsAsynchronously);
                tcs = _scanTcs;
            }

            var delayTask = Task.Delay(timeoutMs);
            var completedTask = await Task.WhenAny(tcs.Task, delayTask);

            // The slot is cleared on both outcomes, so scan results arriving after this point are
            // ignored.
            lock (_lock)
            {
                _scanTcs = null;
                _pendingScanFileId = null;
            }

            if (completedTask == delayTask)
            {
                // Timeout — o chamador decide como reagir.
                return null;
            }

            // The task has already completed here, so this just unwraps its result.
            return await tcs.Task;
        }

        /// <summary>
        /// Invocado pelo WebSocket quando chega <c>storage:file-scan-result</c>. Só aceita a notificação
        /// quando bate com o <c>fileId</c> aguardado; eventos de outros arquivos são ignorados silenciosamente.
        /// </summary>
        public void NotifyFileScanResult(FileScanResultEventArgs args)
        {
            if (args == null) return;
            lock (_lock)
            {
                // A result that arrives while no wait is active is discarded, not stored for a
                // later wait.
                if (_scanTcs == null) return;
                // With a blank pending id any file's result is accepted; otherwise ids must match
                // ignoring case.
                if (!string.IsNullOrWhiteSpace(_pendingScanFileId) &&
                    !string.Equals(_pendingScanFileId, args.FileId, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _scanTcs.TrySetResult(args);
            }
        }

        public async Task<ChatResponse> SendAsync(string message, string[] fileUrls, string sessionId = null)
        {
            var config = _getConfig();
            var currentSessionId = _getCurrentSessionId();
            // An explicit session id wins over the current one.
            var sid = sessionId ?? currentSessionId;
            if (string.IsNullOrWhiteSpace(sid) || config == null)
                return new ChatResponse { Success = false, Error = "MissingSessionOrConfig", Message = "Sessão ou configuração indisponível." };

            var agentId = config.EffectiveAgentId ?? ChatPersonalization.GetAgentIdForStyle(config.ChatUIStyle, null);
            var customerId = config.CustomerId;
            var ws = _getWebSocketProvider?.Invoke();
            // Sending to a session other than the current one always goes over HTTP, because this
            // socket is only expected to answer for the current session.
            bool useWs = ws != null && ws.IsConnected && string.Equals(sid, currentSessionId, StringComparison.OrdinalIgnoreCase);

            if (useWs)
            {
                lock (_lock)
                {
                    // The connection is checked again under the lock; if it dropped, the call
                    // falls through to HTTP.
                    if (ws == null || !ws.IsConnected) useWs = false;
                    else _pendingTcs = new TaskCompletionSource<ChatResponse>();
                }

                if (useWs && _pendingTcs != null)
                {
                    var tcsToAwait = _pendingTcs;
                    try
                    {
                        await ws.SendAgentRequestAsync(sid, message, fileUrls);
                        var delayTask = Task.Delay(TimeoutMs);
                        var completedTask = await Task.WhenAny(tcsToAwait.Task, delayTask);
                        if (completedTask == delayTask)
                        {
                            lock (_lock)
                            {
                                // The slot is cleared only if no newer send replaced it, so a late
                                // reply for this send finds nothing pending.
                                if (_pendingTcs == tcsToAwait)
                                {
                                    _pendingTcs = null;
                                    tcsToAwait.TrySetResult(new ChatResponse { Success = false, Error = "Timeout", Message = "Timeout aguardando resposta do agente (5 min)." });
                                }
                            }
                            return new ChatResponse { Success = false, Error = "Timeout", Message = "Timeout aguardando resposta do agente (5 min)." };
                        }
                        return await tcsToAwait.Task;
                    }
                    finally
                    {
                        lock (_lock)
                        {
                            // Runs on every exit, including a failed SendAgentRequestAsync, but
                            // leaves a newer send's wait untouched.
                            if (_pendingTcs == tcsToAwait) _pendingTcs = null;
                        }
                    }
                }
            }

            // The HTTP path, used when the WebSocket is unavailable or the session differs.
            return await _httpProvider.SendMessageAsync(message, agentId, null, customerId, sid, fileUrls);
        }

        public bool TryCompletePendingResponse(ChatResponse response)
        {
            if (response == null) return false;
            lock (_lock)
            {
                // Returns false when nothing is waiting, e.g. after a timeout cleared the slot.
                if (_pendingTcs == null) return false;
                _pendingTcs.TrySetResult(response);
                _pendingTcs = null;
                return true;
            }
        }
    }
}
