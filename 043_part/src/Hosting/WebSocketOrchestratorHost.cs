using Orchestration;

namespace Hosting
{
    /// <summary>
    /// Orquestração das rotinas recebidas por WebSocket.
    /// </summary>
    public class WebSocketOrchestratorHost : Orchestration.OrchestratorHost
    {
        /// <summary>
        /// Registers the single WebSocket orchestrator when the host is built.
        /// </summary>
        public WebSocketOrchestratorHost()
        {
            this.Register(new WebSocketOrchestrator());
        }
    }
}
