/*
 * Lifecycle handler that notifies listeners when the browser has been created and when a popup is
 * requested, and keeps popups from opening their own windows.
 */
using System;
using CefSharp;
using System.Windows.Forms;

namespace Chromium
{
    public class LifeSpanHandler : ILifeSpanHandler
    {
        public delegate void BeforePopupEventHandler(string targetURL);
        public delegate void AfterCreatedEventHandler();

        public event BeforePopupEventHandler BeforePopup;
        public event AfterCreatedEventHandler AfterCreated;

        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            // Returns true for every close request.
            return true;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
            try
            {
                // AfterCreated lets the host learn that the underlying browser now exists.
                AfterCreated?.Invoke();
            }
            catch (Exception e)
            {
                MessageBox.Show("OnAfterCreated " + e.Message);
            }
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Raises BeforePopup with the target URL and returns true, which cancels CEF's popup
        /// window; if raising the event throws, false lets the popup proceed.
        /// </summary>
        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            try
            {
                BeforePopup?.Invoke(targetUrl);
                newBrowser = null;
            }
            catch (Exception)
            {
                newBrowser = null;
                return false;
            }
            return true;

        }
    }
}
