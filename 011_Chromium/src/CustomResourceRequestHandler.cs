using System;

namespace Chromium
{
    /// <summary>
    /// The handler that CustomRequestHandlerPGDAS attaches to a request whose address contains one
    /// of the host's address fragments (addURLToChangeUserAgent, setHeaderByName). The value kept
    /// for that fragment holds its headers, one "Name=Value" a line; the header handler sets them.
    /// </summary>
    public class CustomResourceRequestHandler : CustomResourceRequestHandlerHeader
    {
        public CustomResourceRequestHandler(string headers)
            : base(headers.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
        {
        }
    }
}
