namespace Processors
{
    /// <summary>
    /// The BrClientWebSocket group's processor; its processing is not part of the checkout (see GroupProcessor).
    /// </summary>
    public class BrClientWebSocketProcessor : GroupProcessor
    {
    }
}
