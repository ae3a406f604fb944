using System;
using System.Linq;
using System.Threading.Tasks;
using OpenArenaControlChat.Services;
using OpenArenaControlChat.Models;

namespace OpenArenaControlChat.Managers
{
    /// <summary>
    /// Simple AI Agent Manager for WebSocket-based AI communication
    /// </summary>
    public class AIAgentManager : IDisposable
    {
        private AIAgentService? _aiAgentService;
        private ApiConfiguration? _apiConfig;
        private string _currentSessionId;
        
        // WebSocket service for real-time communication
        private WebSocketAIService? _webSocketAIService;
        private bool _webSocketConnected;
        private string _currentWorkflowId;
        
        // Chat history management
        private ChatHistory _chatHistory;

        /// <summary>
        /// Check if WebSocket is connected for real-time communication
        /// </summary>
        public bool IsWebSocketConnected => _webSocketAIService != null && _webSocketAIService.IsConnected;

        /// <summary>
        /// Constructor
        /// </summary>
        public AIAgentManager()
        {
            _currentSessionId = Guid.NewGuid().ToString();
            _chatHistory = new ChatHistory();
        }

        /// <summary>
        /// Constructor with configuration
        /// </summary>
        public AIAgentManager(ApiConfiguration config)
        {
            _apiConfig = config ?? throw new ArgumentNullException(nameof(config));
            _aiAgentService = new AIAgentService(_apiConfig);
            _currentSessionId = Guid.NewGuid().ToString();
            _chatHistory = new ChatHistory();
        }

        /// <summary>
        /// Initialize connection to Alibaba AI service
        /// </summary>
        public void InitializeConnection(string clientId, string clientSecret, string workflowId)
        {
            // ConnectWebSocketAsync reads this workflow id, so this method must run before
            // connecting.
            _currentWorkflowId = workflowId;
            
            // The configuration is rebuilt from scratch, replacing any configuration passed to the
            // constructor.
            _apiConfig = new ApiConfiguration
            {
                BaseUrl = "https://agent.alibabaaigc.com",
                AuthEndpoint = "/api/accessTokens/remote/v2",
                QueryEndpoint = "/api/v2/apps/queries",
                ClientId = clientId,
                ClientSecret = clientSecret,
                TimeoutSeconds = 300,
                MaxRetries = 3
            };
            
            // Reconnect AI service with new config
            if (_aiAgentService != null)
            {
                // The old service is disposed before its replacement is created, so its resources
                // are not left open.
                _aiAgentService.Dispose();
            }
            _aiAgentService = new AIAgentService(_apiConfig);
        }

        /// <summary>
        /// Initialize the AI connection
        /// </summary>
        public async Task<bool> InitializeAsync()
        {
            try
            {
                if (_aiAgentService == null)
                {
                    // Thrown only to be caught below, so callers always get false instead of an
                    // exception.
                    throw new InvalidOperationException("AI Agent Service not configured. Call InitializeConnection first.");
                }

                // Initialize connection by getting auth token
                var tokenResult = await _aiAgentService.GetAuthTokenAsync();
                // A null or invalid token counts as failure, the same as any exception.
                return tokenResult != null && tokenResult.IsValid;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Connect to AI service using WebSocket
        /// </summary>
        public async Task<bool> ConnectWebSocketAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                if (_aiAgentService == null)
                {
                    throw new InvalidOperationException("AI Agent Service not configured. Call InitializeConnection first.");
                }

                // Check if WebSocket is already connected
                if (_webSocketAIService != null && _webSocketAIService.IsConnected)
                {
                    // An open socket is reused as is; a token is fetched only when there is no
                    // socket or it has dropped.
                    return true;
                }

                var tokenResult = await _aiAgentService.GetAuthTokenAsync();
                if (tokenResult == null || !tokenResult.IsValid)
                {
                    // No socket is created or replaced when authentication fails, so an existing
                    // socket object is left untouched.
                    return false;
                }

                // Create WebSocket service
                if (_webSocketAIService != null)
                {
                    // Any previous socket is disposed before it is replaced, so at most one exists
                    // per manager.
                    _webSocketAIService.Dispose();
                }
                // The manager's history object is handed to the socket service, so replies
                // recorded there land in the same history that ResetSession and ClearChatHistory
                // empty.
                _webSocketAIService = new WebSocketAIService(tokenResult.Token, _currentWorkflowId, _chatHistory);
                
                _webSocketConnected = await _webSocketAIService.ConnectAsync(cancellationToken);
                return _webSocketConnected;
            }
            catch (Exception)
            {
                // Any failure while connecting clears the connected flag and is reported only as
                // false.
                _webSocketConnected = false;
                return false;
            }
        }

        /// <summary>
        /// Disconnect from AI service
        /// </summary>
        public async Task DisconnectWebSocketAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                if (_webSocketAIService != null)
                {
                    await _webSocketAIService.DisconnectAsync(cancellationToken);
                    _webSocketAIService.Dispose();
                    _webSocketAIService = null;
                }
                // The flag is cleared even when no socket existed.
                _webSocketConnected = false;
            }
            catch (Exception)
            {
                // Ignore disconnection errors
            }
        }

        /// <summary>
        /// Process user message and get AI response
        /// </summary>
        public async Task<string> ProcessUserMessageAsync(string userMessage, System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(userMessage))
                {
                    // Blank or whitespace-only input is answered locally without contacting the
                    // service.
                    return "Please enter a message.";
                }

                var response = await _webSocketAIService.SendQueryAsync(userMessage, cancellationToken, true);
                if (response.Success)
                {
                    return response.Message ?? "No response received.";
                }

                // Service failures are returned as readable text rather than thrown, so the caller
                // can show the result directly.
                return "AI error: " + response.ErrorMessage;
            }
            catch (Exception ex)
            {
                // Exceptions are also turned into text, so this method does not throw to its
                // caller.
                return "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Start a new session and clear the chat history
        /// </summary>
        public void ResetSession()
        {
            // The history is cleared in place rather than replaced, so the socket service keeps
            // writing into the same instance the caller sees.
            _currentSessionId = Guid.NewGuid().ToString();
            if (_chatHistory != null)
            {
                _chatHistory.Clear();
            }
        }

        /// <summary>
        /// Get the chat history
        /// </summary>
        public ChatHistory GetChatHistory()
        {
            // This returns the live instance shared with the socket service, so later messages
            // appear in it without calling this again.
            return _chatHistory;
        }

        /// <summary>
        /// Clear the chat history
        /// </summary>
        public void ClearChatHistory()
        {
            if (_chatHistory != null)
            {
                _chatHistory.Clear();
            }
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_webSocketAIService != null)
                {
                    // Blocks for at most five seconds so Dispose cannot hang on a stalled close.
                    // DisconnectWebSocketAsync catches its own errors and runs on the thread pool,
                    // so its continuations do not need the blocked calling thread.
                    Task.Run(() => DisconnectWebSocketAsync(default)).Wait(5000);
                    _webSocketAIService = null;
                }
            }
            catch
            {
                // Ignore disconnection errors
            }

            if (_aiAgentService != null)
            {
                _aiAgentService.Dispose();
            }
        }
    }
}
