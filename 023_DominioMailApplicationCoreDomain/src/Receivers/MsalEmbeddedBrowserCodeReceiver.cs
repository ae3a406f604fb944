/*
 * Implements MSAL's custom web UI by showing the authorization page in a CefSharp browser, on a
 * dialog that runs on its own STA thread. It returns the full redirect URI, query included, for
 * MSAL to read. MsalRedirectRequestHandler checks each navigation before it starts and cancels the
 * one that reaches the redirect URI. The AddressChanged handler checks each address after the
 * browser moves to it. Either path, the dialog closing, failed CEF startup or the caller's
 * cancellation token completes the one shared TaskCompletionSource.
 */
using System;
using System.Threading; 
using System.Threading.Tasks; 
using System.Windows.Forms; 
using Microsoft.Identity.Client.Extensibility;

using CefSharp; 
using CefSharp.WinForms;

namespace Dominio.Mail.ApplicationCore.DomainServices.Receivers
{
    public sealed class MsalEmbeddedBrowserCodeReceiver : ICustomWebUi
    {
        public Task<Uri> AcquireAuthorizationCodeAsync(Uri authorizationUri, Uri redirectUri, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<Uri>();

            var thread = new Thread(() =>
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

                // ==== CefSharp初期化（WinForms用） ====
                if (!Cef.IsInitialized)
                {
                    var settings = new CefSettings();
                    settings.CachePath = null;
                    settings.AcceptLanguageList = "en-US,en;q=0.9";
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
                        tcs.TrySetException(new Exception("Failed to initialize CefSharp"));
                        // Application.Run never gets this form, so it is disposed here.
                        form.Dispose();
                        return;
                    }
                }

                var browser = new ChromiumWebBrowser("about:blank", requestContext: null)
                {
                    Dock = DockStyle.Fill
                };
                browser.JsDialogHandler = new JsDialogHandler();
                browser.MenuHandler = new SimpleContextMenuHandler();

                // The handler holds the same form and task so it can finish the flow from inside
                // CEF's navigation callback.
                browser.RequestHandler = new MsalRedirectRequestHandler(redirectUri, form, tcs);

                // Second check, on the address the browser reports after it moves; new Uri throws
                // on an empty or relative address, and the catch ignores that.
                browser.AddressChanged += (s, e) =>
                {
                    try
                    {
                        var address = new Uri(e.Address);
                        if (IsReached(address, redirectUri))
                        {
                            // Checked here and again inside the queued action, because this
                            // handler and OnBeforeBrowse can both queue a result before either
                            // runs, and a second SetResult would throw.
                            if (!tcs.Task.IsCompleted)
                            {
                                form.BeginInvoke((Action)(() =>
                                {
                                    if (!tcs.Task.IsCompleted)
                                        tcs.SetResult(address);
                                    form.Close();
                                }));
                            }
                        }
                    }
                    catch
                    {
                    }
                };

                form.Controls.Add(browser);

                // Once the browser reports itself initialized, it leaves about:blank for the
                // authorization page.
                browser.IsBrowserInitializedChanged += (s, e) =>
                {
                    if (browser.IsBrowserInitialized)
                    {
                        browser.Load(authorizationUri.ToString());
                    }
                };

                form.FormClosed += (s, e) =>
                {
                    // ユーザーが閉じた or ここ以外でフォームを閉じたなら Cancel
                    if (!tcs.Task.IsCompleted) tcs.SetCanceled();

                    try
                    {
                        browser.Dispose();
                    }
                    catch
                    {
                    }
                };

                // Blocks this thread in the form's message loop until the dialog closes.
                Application.Run(form);
            });

            // WinForms and the embedded browser need a single-threaded apartment, so the thread is
            // set to STA before it starts.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Cancelling the token cancels the task if nothing has completed it yet, which
            // releases the caller awaiting it.
            cancellationToken.Register(() =>
            {
                if (!tcs.Task.IsCompleted) tcs.TrySetCanceled();
            });

            return tcs.Task;
        }

        private static bool IsReached(Uri current, Uri target)
        {
            return string.Equals(current.Scheme, target.Scheme, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(current.Host, target.Host, StringComparison.OrdinalIgnoreCase)
                   && current.Port == target.Port
                   && current.AbsolutePath.StartsWith(target.AbsolutePath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Checks each navigation before it starts, so the redirect is seen before the browser
        /// sends any request to the redirect address.
        /// </summary>
        private class MsalRedirectRequestHandler : CefSharp.Handler.RequestHandler
        {
            private readonly Uri _target;
            private readonly Form _form;
            private readonly TaskCompletionSource<Uri> _tcs;

            public MsalRedirectRequestHandler(Uri target, Form form, TaskCompletionSource<Uri> tcs)
            {
                _target = target;
                _form = form;
                _tcs = tcs;
            }

            protected override bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
                IRequest request,
                bool userGesture, bool isRedirect)
            {
                try
                {
                    var url = request?.Url;
                    if (!string.IsNullOrEmpty(url))
                    {
                        var current = new Uri(url);
                        if (IsReached(current, _target))
                        {
                            if (!_tcs.Task.IsCompleted)
                            {
                                _form.BeginInvoke((Action)(() =>
                                {
                                    if (!_tcs.Task.IsCompleted)
                                        _tcs.SetResult(current);
                                    _form.Close();
                                }));
                            }

                            // Returning true cancels the navigation, so the browser never loads
                            // the redirect URI itself; false, including after a caught exception,
                            // lets every other page load.
                            return true;
                        }
                    }
                }
                catch
                {
                }

                return false;
            }
        }

        /// <summary>
        /// Drops alert, confirm and prompt dialogs, and answers beforeunload prompts with leave so
        /// the page can always navigate away.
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
        /// Empties the context menu and cancels it, so right-clicking shows nothing.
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
    }
}
