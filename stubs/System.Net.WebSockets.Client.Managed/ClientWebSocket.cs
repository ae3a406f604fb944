// Stand-in for System.Net.WebSockets.Managed.ClientWebSocket of the package
// System.Net.WebSockets.Client.Managed (not served by the registry here). Every member hands on to
// the framework's System.Net.WebSockets.ClientWebSocket, whose Options (proxy, request headers)
// are handed out as they are.
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.WebSockets.Managed
{
    public sealed class ClientWebSocket : WebSocket
    {
        private readonly System.Net.WebSockets.ClientWebSocket inner = new System.Net.WebSockets.ClientWebSocket();

        public ClientWebSocketOptions Options => inner.Options;
        public override WebSocketCloseStatus? CloseStatus => inner.CloseStatus;
        public override string CloseStatusDescription => inner.CloseStatusDescription;
        public override WebSocketState State => inner.State;
        public override string SubProtocol => inner.SubProtocol;

        public Task ConnectAsync(Uri uri, CancellationToken cancellationToken) => inner.ConnectAsync(uri, cancellationToken);

        public override Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken)
            => inner.ReceiveAsync(buffer, cancellationToken);

        public override Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken)
            => inner.SendAsync(buffer, messageType, endOfMessage, cancellationToken);

        public override Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken)
            => inner.CloseAsync(closeStatus, statusDescription, cancellationToken);

        public override Task CloseOutputAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken)
            => inner.CloseOutputAsync(closeStatus, statusDescription, cancellationToken);

        public override void Abort() => inner.Abort();

        public override void Dispose() => inner.Dispose();
    }
}
