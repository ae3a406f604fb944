/*
 * Implements the CefSharp request handler that controls navigation, authentication and certificate
 * choice for the browser. OnBeforeBrowse raises BeforeBrowse for every URL and then cancels
 * navigation when the URL contains any blocked fragment. Client certificates come from a preset
 * certificate, from suppression, or from a Windows selection dialog, in that order; proxy
 * challenges are answered with the stored user and password. Exceptions in these callbacks are
 * shown in a message box instead of propagating into CEF. GetResourceRequestHandler is virtual and
 * returns null, leaving default handling unless a subclass supplies a per-request handler.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CefSharp;
using System.Windows.Forms;
using System.Linq;

namespace Chromium
{
    public class CustomRequestHandler : IRequestHandler
    {
        public delegate void BeforeBrowseEventHandler(string url);
        /// <summary>
        /// When set, this certificate takes priority over both suppression and the selection
        /// dialog.
        /// </summary>
        public X509Certificate2 clientCertificate { get; set; }
        /// <summary>
        /// isUser and isPassword are sent only for proxy authentication challenges.
        /// </summary>
        public string isUser { get; set; }
        public string isPassword { get; set; }

        /// <summary>
        /// Each entry is a URL fragment matched case-insensitively anywhere in the requested URL.
        /// </summary>
        private List<string> URLsNotAllowed=new List<string>();
        private bool suppressCertificateSelection = false;

        public event BeforeBrowseEventHandler BeforeBrowse;
        public void setURLNotAllowed(List<string> URLs)
        {
            // The caller's list reference is kept, so later changes the caller makes to it affect
            // matching.
            URLsNotAllowed = URLs;
        }

        public void setSuppressCertificateSelection(bool suppress)
        {
            suppressCertificateSelection = suppress;
        }

        /// <summary>
        /// Every branch returns true, so CEF waits on the callback; the preset certificate wins,
        /// then suppression selects none, otherwise the user picks.
        /// </summary>
        public bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            if (clientCertificate != null)
            {
                try
                {
                    // If the preset certificate is not among those the server offered, null is
                    // selected and the request continues without a certificate.
                    if (certificates.IndexOf(clientCertificate) >= 0)
                    {
                        callback.Select(clientCertificate);
                    } else
                    {
                        callback.Select(null);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("OnSelectClientCertificate " + e.Message);
                }
                return true;
            }
            else if (suppressCertificateSelection)
            {
                callback.Select(null);
                return true;
            }
            else
            {
                try
                {
                    // The Windows dialog lets the user pick one certificate; cancelling yields an
                    // empty collection, which falls through to selecting none.
                    X509Certificate2Collection scert = X509Certificate2UI.SelectFromCollection(certificates,
                                  "Certificados", "Selecione um certificado para autenticação.",
                                  X509SelectionFlag.SingleSelection);

                    if (scert != null && scert.Count > 0)
                    {
                        callback.Select(scert[0]);
                    }
                    else
                    {
                        callback.Select(null);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("OnSelectClientCertificate " + e.Message);
                }
                return true;
            }
        }

        /// <summary>
        /// Only proxy challenges get credentials; for a server challenge the callback is disposed
        /// and false is returned, so no credentials are supplied.
        /// </summary>
        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            try
            {
                if (isProxy)
                {
                    callback.Continue(isUser, isPassword);
                    return true;
                }
                else
                {
                    if (!callback.IsDisposed) callback.Dispose();
                }
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show("GetAuthCredentials " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same logic as the other overload, for the signature that passes the frame instead of the
        /// origin URL.
        /// </summary>
        public bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            try
            {
                if (isProxy)
                {
                    callback.Continue(isUser, isPassword);
                    return true;
                }
                else
                {
                    if (!callback.IsDisposed) callback.Dispose();
                }
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show("GetAuthCredentials " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Returning false lets CEF handle tab or window openings in its default way.
        /// </summary>
        public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        public IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }

        /// <summary>
        /// Returning true cancels the navigation; BeforeBrowse is raised first, so listeners also
        /// see URLs that end up blocked.
        /// </summary>
        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            bool lretorno = false;
            try
            {
                BeforeBrowse?.Invoke(request.Url);
                foreach (var item in URLsNotAllowed)
                {
                    lretorno = (request.Url.ToLower().Contains((item).ToLower()));
                    if (lretorno) break;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("BeforeBrowse " + e.Message);
            }
            return lretorno;
        }

        public CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            try
            {
                // Requests whose URL is not an absolute URI are cancelled before anything else is
                // inspected.
                if (!Uri.TryCreate(request.Url, UriKind.Absolute, out _))
                {
                    return CefReturnValue.Cancel;
                }
                if (!callback.IsDisposed)
                {
                    // The using block disposes the callback, and the method continues the request
                    // synchronously by returning Continue.
                    using (callback)
                    {
                        if (request.Method == "POST")
                        {
                            using (var postData = request.PostData)
                            {
                                if (postData != null)
                                {
                                    var elements = postData.Elements;

                                    var charSet = request.GetCharSet();

                                    foreach (var element in elements)
                                    {
                                        if (element.Type == PostDataElementType.Bytes)
                                        {
                                            var body = element.GetBody(charSet);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("OnBeforeResourceLoad " + e.Message);
            }
            return CefReturnValue.Continue;
        }

        /// <summary>
        /// The callback is disposed and false returned, so the certificate error is not overridden
        /// and the request fails.
        /// </summary>
        public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            try
            {
                if (!callback.IsDisposed) callback.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show("OnCertificateError " + e.Message);
            }
            return false;
        }

        public void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
        {
        }

        /// <summary>
        /// Only URLs starting with "mailto", checked case-sensitively, are allowed to launch an
        /// external protocol handler.
        /// </summary>
        public bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
        {
            try
            {
                return url.StartsWith("mailto");
            }
            catch (Exception e)
            {
                MessageBox.Show("OnProtocolExecution " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Storage quota requests are refused by disposing the callback and returning false.
        /// </summary>
        public bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            try
            {
                if (!callback.IsDisposed) callback.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show("OnQuotaRequest " + e.Message);
            }
            return false;
        }

        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
        }

        public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
        }

        public void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
        {
        }

        public bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return false;
        }

        /// <summary>
        /// Every request may read cookies and every cookie may be stored.
        /// </summary>
        public bool CanGetCookies(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return true;
        }

        public bool CanSetCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie)
        {
            return true;
        }

        /// <summary>
        /// Subclasses override this to attach a handler for selected requests; null keeps CEF's
        /// default resource handling.
        /// </summary>
        public virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling) 
        {            
            return null;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage)
        {
        }
    }
}
