// Stand-in for CefSharp's interfaces, enums and handler bases (CefSharp is not served here): the
// members that the project's handlers implement or call, and those the stand-in browser calls.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    public interface IWebBrowser
    {
        string Address { get; }
        void Load(string url);
    }

    public interface IBrowser { }
    public interface IBrowserProcessHandler { }
    public interface IContextMenuParams { }
    public interface IResponse { }
    public interface IResponseFilter { }
    public interface ISslInfo { }
    public interface IDomNode { }
    public interface IPopupFeatures { }
    public interface IWindowInfo { }
    public interface IBrowserSettings { }
    public interface IDownloadItemCallback { }
    public class JavascriptException { }

    public interface IFrame
    {
        bool IsMain { get; }
    }

    public interface IRequestContext
    {
        bool SetPreference(string name, object value, out string error);
    }

    public interface IRequest
    {
        string Url { get; }
        string Method { get; }
        IPostData PostData { get; }
        string GetCharSet();
        void SetHeaderByName(string name, string value, bool overwrite);
    }

    public enum PostDataElementType { Empty, Bytes, File }

    public interface IPostDataElement
    {
        PostDataElementType Type { get; }
        string GetBody(string charSet);
    }

    public interface IPostData : IDisposable
    {
        IList<IPostDataElement> Elements { get; }
    }

    public interface IRequestCallback : IDisposable
    {
        bool IsDisposed { get; }
    }

    public interface IAuthCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string username, string password);
    }

    public interface ISelectClientCertificateCallback
    {
        void Select(X509Certificate2 certificate);
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
    }

    public interface ICookieVisitor : IDisposable
    {
        bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie);
    }

    public interface ICookieManager
    {
        bool SetCookie(string url, Cookie cookie);
        bool DeleteCookies(string url = null, string name = null);
        bool VisitAllCookies(ICookieVisitor visitor);
        bool VisitUrlCookies(string url, bool includeHttpOnly, ICookieVisitor visitor);
    }

    public class DownloadItem
    {
        public bool IsValid { get; set; }
        public bool IsInProgress { get; set; }
        public bool IsComplete { get; set; }
        public bool IsCancelled { get; set; }
        public long ReceivedBytes { get; set; }
        public long TotalBytes { get; set; }
        public string Url { get; set; }
        public string SuggestedFileName { get; set; }
        public string FullPath { get; set; }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public enum CefReturnValue { Cancel = 0, Continue, ContinueAsync }
    public enum WindowOpenDisposition { Unknown, CurrentTab, SingletonTab, NewForegroundTab, NewBackgroundTab, NewPopup, NewWindow }
    public enum CefTerminationStatus { AbnormalTermination, ProcessWasKilled, ProcessCrashed, OutOfMemory }
    public enum UrlRequestStatus { Unknown, Success, IoPending, Canceled, Failed }

    /// <summary>Chromium's net error numbers (the ones the stand-in gives).</summary>
    public enum CefErrorCode
    {
        None = 0, Failed = -2, Aborted = -3, TimedOut = -7, ConnectionRefused = -102, NameNotResolved = -105,
        InvalidUrl = -300, UnknownUrlScheme = -302, TooManyRedirects = -310
    }

    public interface IJsDialogCallback
    {
        void Continue(bool success);
    }

    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IRunContextMenuCallback
    {
        void Cancel();
    }

    public enum CefJsDialogType { Alert, Confirm, Prompt }
    public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }
    public enum CefMenuCommand { }
    [Flags]
    public enum CefEventFlags { None = 0, ShiftDown = 2, ControlDown = 4, AltDown = 8 }

    public interface IJsDialogHandler
    {
        bool OnJSDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, CefJsDialogType dialogType,
            string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage);
        bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload,
            IJsDialogCallback callback);
        void OnDialogClosed(IWebBrowser chromiumWebBrowser, IBrowser browser);
        void OnResetDialogState(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IContextMenuParams parameters, IMenuModel model);
        bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
        bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);
        void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);
    }

    public interface IKeyboardHandler
    {
        bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode,
            CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
        bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode,
            CefEventFlags modifiers, bool isSystemKey);
    }

    public interface IRequestHandler
    {
        /// <summary>True cancels the navigation.</summary>
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request,
            bool userGesture, bool isRedirect);

        /// <summary>Null: the request goes on with default handling.</summary>
        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
    }

    public interface IResourceRequestHandler
    {
        CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request,
            IRequestCallback callback);
    }

    public interface ILifeSpanHandler
    {
        /// <summary>True cancels the popup.</summary>
        bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName,
            WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo,
            IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
        void OnAfterCreated(IWebBrowser browserControl, IBrowser browser);
    }

    public interface IDownloadHandler
    {
        bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod);
        bool OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public interface IRenderProcessMessageHandler
    {
        void OnContextCreated(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);
        void OnContextReleased(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(IWebBrowser browser, string address)
        {
            Browser = browser;
            Address = address;
        }

        public IWebBrowser Browser { get; }
        public string Address { get; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title) { Title = title; }
        public string Title { get; }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string value) { Value = value; }
        public string Value { get; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool isLoading) { IsLoading = isLoading; }
        public bool IsLoading { get; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(IFrame frame, string url) { Frame = frame; Url = url; }
        public IFrame Frame { get; }
        public string Url { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame, string url, int httpStatusCode) { Frame = frame; Url = url; HttpStatusCode = httpStatusCode; }
        public IFrame Frame { get; }
        public string Url { get; }
        public int HttpStatusCode { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(IFrame frame, string failedUrl, CefErrorCode errorCode, string errorText)
        {
            Frame = frame;
            FailedUrl = failedUrl;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public IFrame Frame { get; }
        public string FailedUrl { get; }
        public CefErrorCode ErrorCode { get; }
        public string ErrorText { get; }
    }
}

namespace CefSharp.Handler
{
    public class RequestHandler : IRequestHandler
    {
        bool IRequestHandler.OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request,
            bool userGesture, bool isRedirect)
            => OnBeforeBrowse(chromiumWebBrowser, browser, frame, request, userGesture, isRedirect);

        protected virtual bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request,
            bool userGesture, bool isRedirect) => false;

        IResourceRequestHandler IRequestHandler.GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            => GetResourceRequestHandler(chromiumWebBrowser, browser, frame, request, isNavigation, isDownload, requestInitiator, ref disableDefaultHandling);

        protected virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling) => null;
    }

    public class ResourceRequestHandler : IResourceRequestHandler
    {
        CefReturnValue IResourceRequestHandler.OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IRequest request, IRequestCallback callback)
            => OnBeforeResourceLoad(chromiumWebBrowser, browser, frame, request, callback);

        protected virtual CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IRequest request, IRequestCallback callback) => CefReturnValue.Continue;
    }
}
