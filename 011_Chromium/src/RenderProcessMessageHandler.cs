/*
 * Tracks whether a JavaScript context has been created for the main frame, which callers can check
 * before running scripts.
 */
using CefSharp;

namespace Chromium
{
    public class RenderProcessMessageHandler : IRenderProcessMessageHandler
    {
        public bool V8ContextCreated { get; set; }

        public void OnContextCreated(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
            // Contexts for subframes are ignored; only the main frame sets the flag.
            if (frame.IsMain)
            {
                // Nothing in this class clears the flag again, since OnContextReleased is empty.
                V8ContextCreated = true;
            }
        }

        public void OnContextReleased(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
        }

        public void OnFocusedNodeChanged(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IDomNode node)
        {
        }

        public void OnUncaughtException(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, JavascriptException exception)
        {
        }
    }
}
