using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;

namespace Chromium
{
    /// <summary>
    /// The browser control the host puts on its screens: a Chromium browser with this assembly's
    /// handlers, driven through BrowserInterface. What the browser and the handlers report reaches
    /// the host as the BrowserEvents, raised on the control's thread.
    /// </summary>
    [ComVisible(true)]
    [Guid("4998F89A-06DE-4C1E-BCEF-62835381FCFF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(BrowserInterface))]
    [ComSourceInterfaces(typeof(BrowserEvents))]
    public class BrowserControl : UserControl, BrowserInterface, IJsDialogHandler, IContextMenuHandler
    {
        public delegate void ue_address_changedEventHandler(string asUrl);
        public delegate void ue_frame_load_startEventHandler(string asUrl);
        public delegate void ue_frame_load_endEventHandler(string asUrl, int aiStatusCode);
        public delegate void ue_load_errorEventHandler(string asUrl, int aiErrorCode, string asErrorText);
        public delegate void ue_loading_state_changedEventHandler(bool abLoading);
        public delegate void ue_status_messageEventHandler(string asMessage);
        public delegate void ue_title_changedEventHandler(string asTitle);
        public delegate void ue_before_download_firedEventHandler();
        public delegate void ue_download_update_firedEventHandler(string asSuggestedFileName, string asUrl, string asFullPath,
            Boolean abCancelled, Boolean abComplete, Boolean abInProgress, Boolean abValid);
        public delegate void ue_after_execute_scriptEventHandler(bool abSucess, string asMessage);
        public delegate void ue_before_browseEventHandler(string asUrl);
        public delegate void ue_before_popupEventHandler(string targetURL);
        public delegate void ue_browser_initialized_changedEventHandler(bool isBrowserInitialized);
        public delegate void ue_jsdialog_openEventHandler(string asMessage);

        public event ue_address_changedEventHandler ue_address_changed;
        public event ue_frame_load_startEventHandler ue_frame_load_start;
        public event ue_frame_load_endEventHandler ue_frame_load_end;
        public event ue_load_errorEventHandler ue_load_error;
        public event ue_loading_state_changedEventHandler ue_loading_state_changed;
        public event ue_status_messageEventHandler ue_status_message;
        public event ue_title_changedEventHandler ue_title_changed;
        public event ue_before_download_firedEventHandler ue_before_download_fired;
        public event ue_download_update_firedEventHandler ue_download_update_fired;
        public event ue_after_execute_scriptEventHandler ue_after_execute_script;
        public event ue_before_browseEventHandler ue_before_browse;
        public event ue_before_popupEventHandler ue_before_popup;
        public event ue_browser_initialized_changedEventHandler ue_browser_initialized_changed;
        public event ue_jsdialog_openEventHandler ue_jsdialog_open;

        private ChromiumWebBrowser browser;
        private readonly CustomRequestHandlerPGDAS requestHandler = new CustomRequestHandlerPGDAS();
        private readonly LifeSpanHandler lifeSpanHandler = new LifeSpanHandler();
        private readonly DownloadHandler downloadHandler = new DownloadHandler();
        private readonly RenderProcessMessageHandler renderProcessMessageHandler = new RenderProcessMessageHandler();
        private readonly List<string> URLsNotAllowed = new List<string>();
        // Address fragment -> its headers, one "Name=Value" a line (see CustomResourceRequestHandler).
        private readonly Dictionary<string, string> URLsToChangeUserAgent = new Dictionary<string, string>();
        private CookieVisitorCustom cookieVisitor = new CookieVisitorCustom();
        private string isDownloadFolder;
        private bool ibRecreateContext;
        private bool ibContextMenuVisible = true;

        public BrowserControl()
        {
            requestHandler.setURLNotAllowed(URLsNotAllowed);
            requestHandler.setURLToChangeUserAgent(URLsToChangeUserAgent);
            requestHandler.BeforeBrowse += url => Raise(() => ue_before_browse?.Invoke(url));
            lifeSpanHandler.BeforePopup += url => Raise(() => ue_before_popup?.Invoke(url));
            downloadHandler.OnBeforeDownloadFired += (sender, item) =>
            {
                // The handler reads the save target after this event: the file goes into the
                // host's folder under the name the server suggests.
                if (!string.IsNullOrEmpty(isDownloadFolder))
                {
                    downloadHandler.isDownloadPath = Path.Combine(isDownloadFolder, item.SuggestedFileName);
                }
                Raise(() => ue_before_download_fired?.Invoke());
            };
            downloadHandler.OnDownloadUpdatedFired += (sender, item) =>
            {
                string name = item.SuggestedFileName, url = item.Url, path = item.FullPath;
                bool cancelled = item.IsCancelled, complete = item.IsComplete, inProgress = item.IsInProgress, valid = item.IsValid;
                Raise(() => ue_download_update_fired?.Invoke(name, url, path, cancelled, complete, inProgress, valid));
            };
        }

        /// <summary>
        /// The browser's callbacks come on its own threads; the host gets its events on the
        /// control's thread, in the order they happened.
        /// </summary>
        private void Raise(Action action)
        {
            try
            {
                if (IsHandleCreated && InvokeRequired)
                {
                    BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        public void initializeBrowser()
        {
            try
            {
                if (browser != null) return;
                if (!Cef.IsInitialized)
                {
                    Cef.Initialize(new CefSettings(), performDependencyCheck: true, browserProcessHandler: null);
                }
                browser = new ChromiumWebBrowser(string.Empty, ibRecreateContext ? new RequestContext() : null)
                {
                    Dock = DockStyle.Fill,
                    RequestHandler = requestHandler,
                    LifeSpanHandler = lifeSpanHandler,
                    DownloadHandler = downloadHandler,
                    RenderProcessMessageHandler = renderProcessMessageHandler,
                    JsDialogHandler = this,
                    MenuHandler = this
                };
                var created = browser;
                browser.AddressChanged += (s, e) => Raise(() => ue_address_changed?.Invoke(e.Address));
                browser.FrameLoadStart += (s, e) => Raise(() => ue_frame_load_start?.Invoke(e.Url));
                browser.FrameLoadEnd += (s, e) => Raise(() => ue_frame_load_end?.Invoke(e.Url, e.HttpStatusCode));
                browser.LoadError += (s, e) => Raise(() => ue_load_error?.Invoke(e.FailedUrl, (int)e.ErrorCode, e.ErrorText));
                browser.LoadingStateChanged += (s, e) => Raise(() => ue_loading_state_changed?.Invoke(e.IsLoading));
                browser.StatusMessage += (s, e) => Raise(() => ue_status_message?.Invoke(e.Value));
                browser.TitleChanged += (s, e) => Raise(() => ue_title_changed?.Invoke(e.Title));
                browser.IsBrowserInitializedChanged += (s, e) => Raise(() => ue_browser_initialized_changed?.Invoke(created.IsBrowserInitialized));
                Controls.Add(browser);
            }
            catch (Exception e)
            {
                MessageBox.Show("initializeBrowser " + e.Message);
            }
        }

        public Boolean navigate(string asUrl)
        {
            try
            {
                browser.Load(asUrl);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void navigateHTML(string asHTML, string asURL)
        {
            try
            {
                browser.LoadHtml(asHTML, asURL);
            }
            catch (Exception e)
            {
                MessageBox.Show("navigateHTML " + e.Message);
            }
        }

        public void dispose()
        {
            browser?.Dispose();
            browser = null;
        }

        public bool forward()
        {
            if (browser == null || !browser.CanGoForward) return false;
            browser.Forward();
            return true;
        }

        public bool back()
        {
            if (browser == null || !browser.CanGoBack) return false;
            browser.Back();
            return true;
        }

        /// <summary>
        /// Returns at once; the outcome comes as ue_after_execute_script: the script's value, or
        /// the error message when it failed.
        /// </summary>
        public bool executeScriptAsync(string asScript)
        {
            try
            {
                browser.EvaluateScriptAsync(asScript).ContinueWith(t =>
                {
                    bool lbSucess = !t.IsFaulted && t.Result.Success;
                    string lsMessage = t.IsFaulted ? t.Exception.GetBaseException().Message
                        : lbSucess ? Convert.ToString(t.Result.Result, CultureInfo.InvariantCulture) : t.Result.Message;
                    Raise(() => ue_after_execute_script?.Invoke(lbSucess, lsMessage));
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Waits for the script: asRetorno is its value, or the error message.</summary>
        public bool executeScript(string asScript, out string asRetorno)
        {
            try
            {
                JavascriptResponse response = browser.EvaluateScriptAsync(asScript).Result;
                asRetorno = response.Success ? Convert.ToString(response.Result, CultureInfo.InvariantCulture) : response.Message;
                return response.Success;
            }
            catch (Exception e)
            {
                asRetorno = e.GetBaseException().Message;
                return false;
            }
        }

        public bool showDevTools()
        {
            try
            {
                browser.ShowDevTools();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool closeDevTools()
        {
            try
            {
                browser.CloseDevTools();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool stop()
        {
            try
            {
                browser.Stop();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool reload()
        {
            try
            {
                browser.Reload();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool setSize(int aiWidth, int aiHeight)
        {
            Size = new Size(aiWidth, aiHeight);
            return true;
        }

        public bool printToPDF(string asPathPDFFile)
        {
            try
            {
                return browser.PrintToPdfAsync(asPathPDFFile).Result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool getV8ContextCreated()
        {
            return renderProcessMessageHandler.V8ContextCreated;
        }

        public bool getBrowserInitialized()
        {
            return browser != null && browser.IsBrowserInitialized;
        }

        /// <summary>Takes effect at initializeBrowser: true gives the browser a request context
        /// of its own (cookies, proxy) instead of the global one.</summary>
        public void setRecreateContext(bool recreate)
        {
            ibRecreateContext = recreate;
        }

        public bool setContextMenuVisible(bool abVisible)
        {
            ibContextMenuVisible = abVisible;
            return true;
        }

        public bool setProxy(bool abEnableProxy, string asAddress, int aiPort, string asUser, string asPassword)
        {
            try
            {
                // Proxy challenges are answered with these (CustomRequestHandler.GetAuthCredentials).
                requestHandler.isUser = asUser;
                requestHandler.isPassword = asPassword;
                var proxy = new Dictionary<string, object> { { "mode", abEnableProxy ? "fixed_servers" : "direct" } };
                if (abEnableProxy)
                {
                    proxy.Add("server", asAddress + ":" + aiPort);
                }
                IRequestContext context = browser?.RequestContext ?? Cef.GetGlobalRequestContext();
                // Preferences can only be set on CEF's UI thread.
                return Cef.UIThreadTaskFactory.StartNew(() =>
                {
                    string error;
                    return context.SetPreference("proxy", proxy, out error);
                }).Result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void addURLNotAllowed(string asURL)
        {
            URLsNotAllowed.Add(asURL);
        }

        public void setDadosDownload(string asDownloadPath, bool abShowDialog)
        {
            isDownloadFolder = asDownloadPath;
            downloadHandler.ibShowDialog = abShowDialog;
        }

        public void setDefaultCertificate(string asDirCertificate, string asPassword)
        {
            try
            {
                requestHandler.clientCertificate = new X509Certificate2(asDirCertificate, asPassword);
            }
            catch (Exception e)
            {
                requestHandler.clientCertificate = null;
                MessageBox.Show("setDefaultCertificate " + e.Message);
            }
        }

        public void setSuppressCertificateSelection(bool suppress)
        {
            requestHandler.setSuppressCertificateSelection(suppress);
        }

        public void addURLToChangeUserAgent(string asURL, string asUserAgent)
        {
            addHeader(asURL, "User-Agent=" + asUserAgent);
        }

        /// <summary>asUserAgent here is one header, "Name=Value".</summary>
        public void setHeaderByName(string asURL, string asUserAgent)
        {
            addHeader(asURL, asUserAgent);
        }

        private void addHeader(string asURL, string asHeader)
        {
            string lsHeaders;
            URLsToChangeUserAgent[asURL] = URLsToChangeUserAgent.TryGetValue(asURL, out lsHeaders) ? lsHeaders + "\n" + asHeader : asHeader;
        }

        public bool setCookie(string asUrl, string asName, string asValue, string asPath)
        {
            try
            {
                return browser.GetCookieManager().SetCookie(asUrl, new Cookie { Name = asName, Value = asValue, Path = asPath });
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool deleteCookies(string asUrl, string asName)
        {
            try
            {
                return browser.GetCookieManager().DeleteCookies(asUrl, asName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The visit runs on the browser's thread: the host waits for isCookieVisitorReady, then
        /// reads getCookieValue or getCookieList.
        /// </summary>
        public void visitAllCookies()
        {
            cookieVisitor = new CookieVisitorCustom();
            browser?.GetCookieManager().VisitAllCookies(cookieVisitor);
        }

        public void visitURLCookies(string url)
        {
            cookieVisitor = new CookieVisitorCustom();
            browser?.GetCookieManager().VisitUrlCookies(url, true, cookieVisitor);
        }

        public bool isCookieVisitorReady()
        {
            return cookieVisitor.IsReady;
        }

        public string getCookieValue(string cookieName)
        {
            return cookieVisitor.getValue(cookieName);
        }

        public String getCookieList()
        {
            return cookieVisitor.getCookieList();
        }

        /// <summary>The host hears of every dialog; the browser then shows it as usual.</summary>
        bool IJsDialogHandler.OnJSDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, CefJsDialogType dialogType,
            string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage)
        {
            Raise(() => ue_jsdialog_open?.Invoke(messageText));
            return false;
        }

        bool IJsDialogHandler.OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload,
            IJsDialogCallback callback)
        {
            return false;
        }

        void IJsDialogHandler.OnDialogClosed(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        void IJsDialogHandler.OnResetDialogState(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        /// <summary>A hidden context menu is an empty one.</summary>
        void IContextMenuHandler.OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IContextMenuParams parameters, IMenuModel model)
        {
            if (!ibContextMenuVisible)
            {
                model.Clear();
            }
        }

        bool IContextMenuHandler.RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }

        bool IContextMenuHandler.OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        void IContextMenuHandler.OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
        }
    }
}
