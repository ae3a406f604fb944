/*
 * Handles the Google OAuth ICodeReceiver step by showing the sign-in page in a CefSharp browser
 * inside a dialog and returning the authorization code. ReceiveCodeAsync starts an STA thread that
 * runs BrowserTask, and the two share a TaskCompletionSource. BrowserTask completes it with the
 * code when the address matches AuthorizationCodePattern. It fails the task on
 * AuthorizationErrorPattern or when CEF cannot start, and cancels it if the dialog closes first.
 * The nested handlers remove JavaScript dialogs and the context menu from the page.
 */
using System;
using System.Threading;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

using CefSharp;
using CefSharp.WinForms;

using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Auth.OAuth2.Requests;

namespace Dominio.Mail.ApplicationCore.DomainServices.Receivers
{
    public class EmbeddedBrowserCodeReceiver : ICodeReceiver
    {
        #region Properties

        /// <summary>
        /// The redirect address for the sign-in flow; both patterns below look for URLs under this
        /// host.
        /// </summary>
        public string RedirectUri
        {
            get { return "http://localhost"; }
        }

        #endregion

        #region Methods

        private void BrowserTask(string authURL, TaskCompletionSource<string> assigned)
        {
            var form = new Form()
            {
                Width = 600,
                Height = 800,
                Text = "Sign in...",
                StartPosition = FormStartPosition.CenterScreen,
                ShowIcon = false,
                MinimizeBox = false,
                MaximizeBox = false,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                TopMost = true
            };

            // CEF is set up once per process, so only the first sign-in runs this block and later
            // ones reuse it.
            if (!Cef.IsInitialized)
            {
                var settings = new CefSettings();
                settings.CachePath = null;
                settings.AcceptLanguageList = "en-US,en;q=0.9";
                // If Initialize reports failure, this waits up to 30 seconds in 100 ms steps,
                // pumping messages, in case CEF finishes starting anyway.
                if (!Cef.Initialize(settings, performDependencyCheck: true, browserProcessHandler: null))
                {
                    var initWaitTimeout = TimeSpan.FromSeconds(30);
                    var start = DateTime.Now;
                    while (!Cef.IsInitialized && DateTime.Now - start < initWaitTimeout)
                    {
                        Thread.Sleep(100);
                        Application.DoEvents();
                    }
                }

                if (!Cef.IsInitialized)
                {
                    assigned.TrySetException(new Exception("Failed to initialize CefSharp"));
                    return;
                }
            }

            var browser = new ChromiumWebBrowser("about:blank", requestContext: null)
            {
                Dock = DockStyle.Fill,
                JsDialogHandler = new JsDialogHandler()
            };
            
            browser.MenuHandler = new SimpleContextMenuHandler();
            // Runs on every address change; empty or unparsable addresses are skipped, and any
            // exception is swallowed inside the handler.
            browser.AddressChanged += (o, e) =>
            {
                try
                {
                    var address = e.Address;
                    if (string.IsNullOrEmpty(address)) return;
                    if (!Uri.TryCreate(address, UriKind.Absolute, out var uri)) return;
                    var query = uri.Query;

                    var nameValueCollection = Mono.Web.HttpUtility.ParseQueryString(query);
                    var code = nameValueCollection["code"];

                    // The code pattern is tested first, so an address that contains both code= and
                    // error= counts as success.
                    if (Regex.IsMatch(uri.AbsoluteUri, AuthorizationCodePattern, RegexOptions.IgnoreCase))
                    {
                        // The work runs on the form's thread; the IsCompleted check stops a second
                        // matching address from setting the result again, which would throw.
                        form.BeginInvoke((Action)(() =>
                        {
                            if (!assigned.Task.IsCompleted) assigned.SetResult(code);
                            form.Close();
                        }));
                    }
                    else if (Regex.IsMatch(uri.AbsoluteUri, AuthorizationErrorPattern, RegexOptions.IgnoreCase))
                    {
                        form.BeginInvoke((Action)(() =>
                        {
                            if (!assigned.Task.IsCompleted) assigned.SetException(new Exception("Login failed"));
                            form.Close();
                        }));
                    }
                }
                catch
                {
                }
            };

            form.Controls.Add(browser);

            // The browser starts on about:blank and loads the sign-in URL only after it reports
            // itself initialized.
            browser.IsBrowserInitializedChanged += (o, e) =>
            {
                if (browser.IsBrowserInitialized)
                {
                    browser.Load(authURL);
                }
            };

            // A close that comes before any result, such as the user closing the dialog, cancels
            // the task, and the await in ReceiveCodeAsync then throws.
            form.FormClosed += (o, e) =>
            {
                if (!assigned.Task.IsCompleted)
                {
                    assigned.SetCanceled();
                }

                try
                {
                    browser.Dispose();
                }
                catch
                {
                }
            };

            // Gives this thread its own message loop, blocking until the form closes.
            Application.Run(form);
        }

        /// <summary>
        /// Builds the authorization URL, shows the dialog on a new STA thread as WinForms needs,
        /// and awaits the shared task; only the code goes into the response.
        /// </summary>
        public async Task<AuthorizationCodeResponseUrl> ReceiveCodeAsync(
            AuthorizationCodeRequestUrl url,
            System.Threading.CancellationToken taskCancellationToken)
        {
            var authURL = url.Build().ToString();
            var assigned = new TaskCompletionSource<string>();

            var thread = new Thread(() => BrowserTask(authURL, assigned));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            var code = await assigned.Task;

            return new AuthorizationCodeResponseUrl { Code = code };
        }

        #endregion

        #region Fields

        public string AuthorizationCodePattern = "http://localhost:?(.*)code(=|%3D)([^&%]*)";
        public string AuthorizationErrorPattern = "http://localhost:?(.*)error(=|%3D)([^&%]*)";

        #endregion

        #region Classes
        
        /// <summary>
        /// Setting suppressMessage and returning false makes CEF drop alert, confirm and prompt
        /// dialogs, and beforeunload prompts are answered with leave so navigation goes on.
        /// </summary>
        private class JsDialogHandler : IJsDialogHandler
        {
            public bool OnJSDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl,
                CefJsDialogType dialogType, string messageText, string defaultPromptText,
                IJsDialogCallback callback, ref bool suppressMessage)
            {
                suppressMessage = true;
                return false;
            }

            public bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText,
                bool isReload, IJsDialogCallback callback)
            {
                try
                {
                    callback?.Continue(true);
                }
                catch
                {
                }

                return true;
            }

            public void OnDialogClosed(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public void OnResetDialogState(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }
        }

        /// <summary>
        /// Clears the menu model and cancels any menu request, so right-clicking the page shows
        /// nothing.
        /// </summary>
        private class SimpleContextMenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
                IContextMenuParams parameters, IMenuModel model)
            {
                model.Clear();
            }

            public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
                IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                try
                {
                    callback?.Cancel();
                }
                catch
                {
                }

                return true;
            }

            public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
                IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                return false;
            }

            public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
            {
            }
        }
        #endregion
    }
}
