/*
 * Builds a WebSocket connection bound to one session and an AutoAttachSender wired to it.
 * CreateForSessionAsync resolves the socket URL and a token, authenticating if no JWT is held yet.
 * It attaches handlers that turn final agent responses and scan results into completions on the
 * sender. Then it connects and subscribes. It returns null on any missing input, and the caller
 * owns disposing the returned connection.
 */
using System;
using System.Threading.Tasks;
using BelviLor.Core.Models;
using BelviLor.Providers;

namespace BelviLor.AutoAttach
{
    public class WebSocketProviderInstantiator
    {
        private readonly ChatProvider _chatProvider;
        private readonly AIChatConfig _config;

        public WebSocketProviderInstantiator(ChatProvider chatProvider, AIChatConfig config)
        {
            _chatProvider = chatProvider ?? throw new ArgumentNullException(nameof(chatProvider));
            _config = config;
        }

        /// <summary>
        /// Cria um WebSocket dedicado à sessão, conecta e retorna o AutoAttachSender e a conexão (dispose ao final).
        /// </summary>
        public async Task<Tuple<IAutoAttachSender, IDisposable>> CreateForSessionAsync(string sessionId)
        {
            // Null rather than an exception signals that no connection could be made.
            if (string.IsNullOrWhiteSpace(sessionId) || _config == null) return null;
            var apiUrl = _config.ApiBaseUrl ?? AIChatConfig.DefaultApiBaseUrl;
            var wsUrl = WebSocketProvider.DeriveWebSocketUrl(apiUrl);
            if (string.IsNullOrWhiteSpace(wsUrl)) return null;
            var token = _chatProvider.JwtToken;
            // Authentication is attempted only when no JWT is held and the config has a token to
            // exchange.
            if (string.IsNullOrWhiteSpace(token) && !string.IsNullOrWhiteSpace(_config.OnvioToken))
            {
                token = await _chatProvider.AuthenticateAsync(_config.OnvioToken, "dominioai");
            }
            if (string.IsNullOrWhiteSpace(token)) return null;

            var ws = new WebSocketProvider(wsUrl, _config);
            // The current-session callback returns this same session id, so SendAsync uses this
            // socket whenever it is connected.
            var sender = new AutoAttachSender(
                _chatProvider,
                () => ws,
                () => _config,
                () => sessionId);
            // Handlers are attached before connecting so no event is missed between connecting and
            // subscribing.
            ws.AgentResponseReceived += (s, e) =>
            {
                if (e.IsThinking)
                    return;

                // Só a resposta final (agent:response) conclui o envio pendente.
                if (!string.Equals(e.EventName, "agent:response", StringComparison.OrdinalIgnoreCase))
                    return;

                // Both conditions must hold, e.g. Status "success" with an ErrorMessage still
                // counts as a failure carrying that message as Error.
                bool success = e.Status == "success" && string.IsNullOrEmpty(e.ErrorMessage);
                sender.TryCompletePendingResponse(new ChatResponse
                {
                    Success = success,
                    Message = e.Content ?? (success ? string.Empty : e.ErrorMessage ?? "Erro"),
                    Error = success ? null : (e.ErrorMessage ?? e.ErrorCode)
                });
            };

            ws.FileScanResultReceived += (s, e) => sender.NotifyFileScanResult(e);

            // Exceptions from connecting or subscribing propagate to the caller.
            await ws.ConnectAsync(token);
            await ws.SubscribeSessionAsync(sessionId);
            return Tuple.Create<IAutoAttachSender, IDisposable>(sender, ws);
        }
    }
}
