/*
 * Extends the request handler with a table of URL fragments mapped to header values, and attaches
 * a per-request resource handler for requests whose URL contains one of those fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CefSharp;
using CefSharp.Handler;
using System.Windows.Forms;

namespace Chromium
{
    public class CustomRequestHandlerPGDAS : CustomRequestHandler
    {
        private Dictionary<string, string> URLsToChangeUserAgent= new Dictionary<string, string>();
        public void setURLToChangeUserAgent(Dictionary<string, string> asContent)
        {
            URLsToChangeUserAgent = asContent;
        }


        /// <summary>
        /// Finds the first table key contained in the URL, ignoring case, and builds a resource
        /// handler from its value; otherwise returns null for default handling.
        /// </summary>
        public override IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling) //override for custom request headers
        {
            IResourceRequestHandler handler = null;
            try
            {
                // When nothing matches, FirstOrDefault returns an empty pair whose Value is null,
                // which skips handler creation.
                var headersAsJson = URLsToChangeUserAgent.Where(item => request.Url.ToLower().Contains((item.Key).ToLower())).ToDictionary(item => item.Key, item => item.Value).FirstOrDefault();
                if (headersAsJson.Value != null)
                {
                    handler = new CustomResourceRequestHandler(headersAsJson.Value);
                }
            }
            catch (Exception)
            {
                // Any failure during matching falls back to default handling.
                handler = null;
            }
            return handler;
        }
    }
}
