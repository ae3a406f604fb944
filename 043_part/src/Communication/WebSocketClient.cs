namespace Communication
{
    /// <summary>
    /// The socket an orchestrator's execution runs over, when its host was given one
    /// (WebSocketOrchestrator casts its Connection to it for the assisted-receipt processor),
    /// written from that caller, which reads nothing from it. The service's hosts run without one.
    /// </summary>
    public class WebSocketClient
    {
    }
}
