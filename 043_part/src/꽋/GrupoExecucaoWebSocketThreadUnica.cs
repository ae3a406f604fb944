namespace 꽋
{
    /// <summary>
    /// Written from its caller (IntegrationWorkerManager, which creates it as the 꽫.ThreadAcaoBase worker of
    /// the WebSocket groups (OnvioBoxe, LancamentosContabeis, ..., single thread)): the worker that
    /// hosts the WebSocket orchestration of its group (Hosting.WebSocketOrchestratorHost, whose
    /// WebSocketOrchestrator dispatches on these same groups for the OnvioWebSocket and
    /// IcebergWebSocket destinations).
    /// </summary>
    public class GrupoExecucaoWebSocketThreadUnica : global::Hosting.WebSocketOrchestratorHost
    {
    }
}
