/*
 * Handles CefSharp downloads by raising events before and during each download and choosing where
 * the file is saved. A configured path is used with the configured dialog setting; without one,
 * CEF receives the suggested file name and always shows the save dialog.
 */
using System;
using CefSharp;
using System.Windows.Forms;

namespace Chromium
{
    public class DownloadHandler : IDownloadHandler
    {
        /// <summary>
        /// When empty or null, the save location falls back to the suggested file name.
        /// </summary>
        public string isDownloadPath { get; set; }
        public bool ibShowDialog { get; set; }
        public event EventHandler<DownloadItem> OnBeforeDownloadFired;

        public event EventHandler<DownloadItem> OnDownloadUpdatedFired;

        /// <summary>
        /// Every download is allowed to start.
        /// </summary>
        public bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod)
        {
            // To cancel ALL downloads return false here.
            return true;
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            try
            {
                OnDownloadUpdatedFired?.Invoke(this, downloadItem);
            }
            catch (Exception e)
            {
                MessageBox.Show("OnDownloadUpdated " + e.Message);
            }
        }

        /// <summary>
        /// The OnBeforeDownloadFired event fires before the save location is decided, so listeners
        /// see each download before it is continued.
        /// </summary>
        bool IDownloadHandler.OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            try
            {
                OnBeforeDownloadFired?.Invoke(this, downloadItem);
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        // The configured path goes to CEF together with ibShowDialog; otherwise
                        // the dialog is forced so the user chooses a location.
                        if (!string.IsNullOrEmpty(isDownloadPath))
                        {
                            callback.Continue(isDownloadPath, ibShowDialog);
                        }
                        else
                        {
                            callback.Continue(downloadItem.SuggestedFileName, true);
                        }
                    }
                }
                // True tells CEF the download was handled; after an exception false is returned
                // instead.
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("OnBeforeDownload " + e.Message);
            }
            return false;
        }
    }
}
