/*
 * Resource request handler that, just before each resource load, applies a list of "name=value"
 * strings as request headers.
 */
using System.Linq;
using CefSharp;
using CefSharp.Handler;

namespace Chromium
{
    public class CustomResourceRequestHandlerHeader : ResourceRequestHandler
    {
        public System.Collections.Generic.IEnumerable<string> Headers { get; }
        public CustomResourceRequestHandlerHeader(System.Collections.Generic.IEnumerable<string> headers)
        {
            Headers = headers;
        }

        protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            if (Headers != null && Headers.Any())
            {
                foreach (var item in Headers)
                {
                    // Splits at the first '=' only, so "X-A=b=c" gives name "X-A" and value "b=c";
                    // entries with no '=' are skipped.
                    var headersKeyValue = item.Split(new[] { '=' }, 2);
                    if (headersKeyValue.Length == 2)
                    {
                        // The true argument overwrites any existing header with the same name.
                        request.SetHeaderByName(headersKeyValue[0], headersKeyValue[1], true);
                    }
                }
            }
            return CefReturnValue.Continue;
        }
    }
}
