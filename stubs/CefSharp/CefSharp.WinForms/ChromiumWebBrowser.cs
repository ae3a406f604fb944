// Stand-in for CefSharp.WinForms (CefSharp is not served here, and Chromium can't run): the
// control renders nothing. It counts as initialized once its window exists (then it calls the
// LifeSpanHandler's OnAfterCreated). Keys pressed on the control go to the KeyboardHandler as raw
// key-down events.
// A navigation (Load, LoadHtml, Back, Forward, Reload) runs on a thread of its own, through the
// handlers in a browser's order: RequestHandler.OnBeforeBrowse (true cancels: LoadError
// ERR_ABORTED), LoadingStateChanged, the RequestHandler's resource request handler and its
// OnBeforeResourceLoad (which may set headers), the HTTP GET (with the cookies of the request
// context, through its "proxy" preference; each redirect asks OnBeforeBrowse again with
// isRedirect), then either a download (a response with "Content-Disposition: attachment", or
// binary content without a type) through the DownloadHandler, or the page: AddressChanged,
// FrameLoadStart, the script context (RenderProcessMessageHandler), TitleChanged, FrameLoadEnd
// with the HTTP status, LoadingStateChanged. A failure gives LoadError with Chromium's error number.
// Scripts (EvaluateScriptAsync) are run by Jint, in a context made for each page, which has
// document.title, location.href, alert/confirm/prompt (handed to the JsDialogHandler; no dialog is
// shown) and open (handed to the LifeSpanHandler's OnBeforePopup; no window opens).
// PrintToPdfAsync writes a one-page PDF of the page's title and text. There are no DevTools.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Jint;
using Jint.Runtime;

namespace CefSharp.WinForms
{
    public class CefSettings : CefSettingsBase { }

    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private const string DefaultUserAgent = "Mozilla/5.0 (CefSharp stand-in)";

        private class Frame : IFrame
        {
            public bool IsMain => true;
        }

        private class Request : IRequest
        {
            public Request(string url) { Url = url; }
            public string Url { get; }
            public string Method => "GET";
            public IPostData PostData => null;
            public NameValueCollection Headers { get; } = new NameValueCollection { { "User-Agent", DefaultUserAgent } };
            public string GetCharSet() => null;

            public void SetHeaderByName(string name, string value, bool overwrite)
            {
                if (overwrite || Headers[name] == null) Headers.Set(name, value);
            }
        }

        private class RequestCallback : IRequestCallback
        {
            public bool IsDisposed { get; private set; }
            public void Dispose() => IsDisposed = true;
        }

        private class BeforeDownloadCallback : IBeforeDownloadCallback
        {
            public string Path;
            public bool IsDisposed { get; private set; }
            public void Continue(string downloadPath, bool showDialog) => Path = downloadPath;
            public void Dispose() => IsDisposed = true;
        }

        private class DownloadItemCallback : IDownloadItemCallback { }

        private class JsDialogCallback : IJsDialogCallback
        {
            public bool? Success;
            public void Continue(bool success) => Success = success;
        }

        /// <summary>What a page's scripts see as document and location.</summary>
        public class ScriptDocument
        {
            public string title { get; set; }
        }

        public class ScriptLocation
        {
            public string href { get; set; }
        }

        private readonly IFrame frame = new Frame();
        private readonly List<string> history = new List<string>();
        private readonly object scriptLock = new object();
        private int historyIndex = -1;
        private int navigation;
        private bool loading;
        private string page;
        private Engine engine;

        public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
        {
            Address = address;
            RequestContext = requestContext;
        }

        public string Address { get; private set; }
        public IRequestContext RequestContext { get; }
        public IJsDialogHandler JsDialogHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IRenderProcessMessageHandler RenderProcessMessageHandler { get; set; }
        public bool IsBrowserInitialized { get; private set; }
        public bool CanGoBack { get { lock (history) return historyIndex > 0; } }
        public bool CanGoForward { get { lock (history) return historyIndex < history.Count - 1; } }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler IsBrowserInitializedChanged;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        /// <summary>Chromium tells the link under the mouse here; nothing is rendered, so never raised.</summary>
        public event EventHandler<StatusMessageEventArgs> StatusMessage;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            IsBrowserInitialized = true;
            LifeSpanHandler?.OnAfterCreated(this, null);
            IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var modifiers = (e.Shift ? CefEventFlags.ShiftDown : 0) | (e.Control ? CefEventFlags.ControlDown : 0) | (e.Alt ? CefEventFlags.AltDown : 0);
            KeyboardHandler?.OnKeyEvent(this, null, KeyType.RawKeyDown, (int)e.KeyCode, 0, modifiers, e.Alt);
        }

        protected override void Dispose(bool disposing)
        {
            Interlocked.Increment(ref navigation);
            base.Dispose(disposing);
        }

        public void Load(string url) => Navigate(url, null, 0);

        public bool LoadHtml(string html, string url)
        {
            Navigate(url, html, 0);
            return true;
        }

        public void Back()
        {
            lock (history) if (historyIndex > 0) Navigate(history[historyIndex - 1], null, -1);
        }

        public void Forward()
        {
            lock (history) if (historyIndex < history.Count - 1) Navigate(history[historyIndex + 1], null, 1);
        }

        public void Reload() => Navigate(Address, null, null);

        public void Stop()
        {
            int id = Interlocked.Increment(ref navigation);
            if (loading) Fail(id, Address, CefErrorCode.Aborted);
        }

        public void ShowDevTools() { }

        public void CloseDevTools() { }

        public ICookieManager GetCookieManager() => Context.GetCookieManager(null);

        private RequestContext Context => (RequestContext)(RequestContext ?? Cef.GetGlobalRequestContext());

        /// <param name="move">0: a new history entry; -1/1: back/forward; null: reload.</param>
        private void Navigate(string url, string html, int? move)
        {
            int id = Interlocked.Increment(ref navigation);
            new Thread(() => Run(id, url, html, move)) { IsBackground = true }.Start();
        }

        private bool Current(int id) => id == Volatile.Read(ref navigation);

        private void Run(int id, string url, string html, int? move)
        {
            for (int hop = 0; hop < 20; hop++)
            {
                var request = new Request(url);
                if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, null, frame, request, false, hop > 0))
                {
                    Fail(id, url, CefErrorCode.Aborted);
                    return;
                }
                if (!Current(id)) return;
                SetLoading(true);
                if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                {
                    Fail(id, url, CefErrorCode.InvalidUrl);
                    return;
                }
                bool http = uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
                if (html == null && !http && uri.Scheme != "about")
                {
                    Fail(id, url, CefErrorCode.UnknownUrlScheme);
                    return;
                }
                bool disableDefaultHandling = false;
                var resourceHandler = RequestHandler?.GetResourceRequestHandler(this, null, frame, request, true, false, null, ref disableDefaultHandling);
                if (resourceHandler != null && resourceHandler.OnBeforeResourceLoad(this, null, frame, request, new RequestCallback()) == CefReturnValue.Cancel)
                {
                    Fail(id, url, CefErrorCode.Aborted);
                    return;
                }
                if (html != null || !http)
                {
                    Show(id, url, html ?? string.Empty, 0, move);
                    return;
                }

                HttpResponseMessage response;
                byte[] body;
                try
                {
                    response = Fetch(request, uri);
                    body = response.Content.ReadAsByteArrayAsync().Result;
                }
                catch (Exception e)
                {
                    Fail(id, url, ErrorCode(e));
                    return;
                }
                if (!Current(id)) return;
                int status = (int)response.StatusCode;
                if (status >= 300 && status < 400 && response.Headers.Location != null)
                {
                    url = new Uri(uri, response.Headers.Location).AbsoluteUri;
                    continue;
                }
                var type = response.Content.Headers.ContentType;
                var disposition = response.Content.Headers.ContentDisposition;
                if ((disposition != null && disposition.DispositionType == "attachment") || (type == null && Array.IndexOf(body, (byte)0) >= 0))
                {
                    string name = disposition?.FileNameStar ?? disposition?.FileName?.Trim('"');
                    Download(id, url, string.IsNullOrEmpty(name) ? Path.GetFileName(uri.AbsolutePath) : name, body);
                    return;
                }
                Encoding encoding = Encoding.UTF8;
                try { if (type?.CharSet != null) encoding = Encoding.GetEncoding(type.CharSet.Trim('"')); } catch (ArgumentException) { }
                Show(id, url, encoding.GetString(body), status, move);
                return;
            }
            Fail(id, url, CefErrorCode.TooManyRedirects);
        }

        private HttpResponseMessage Fetch(Request request, Uri uri)
        {
            var cookies = (CookieManager)GetCookieManager();
            var handler = new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false };
            var proxy = Context.GetPreference("proxy") as IDictionary<string, object>;
            if (proxy != null && Equals(proxy["mode"], "fixed_servers")) handler.Proxy = new WebProxy("http://" + proxy["server"]);
            else handler.UseProxy = false;
            var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
            var message = new HttpRequestMessage(HttpMethod.Get, uri);
            foreach (string name in request.Headers) message.Headers.TryAddWithoutValidation(name, request.Headers[name]);
            string cookie = cookies.GetHeader(uri);
            if (cookie != null) message.Headers.TryAddWithoutValidation("Cookie", cookie);
            HttpResponseMessage response = client.SendAsync(message).Result;
            if (response.Headers.TryGetValues("Set-Cookie", out IEnumerable<string> setCookies))
            {
                foreach (string setCookie in setCookies) cookies.SetFromHeader(uri, setCookie);
            }
            return response;
        }

        private static CefErrorCode ErrorCode(Exception e)
        {
            for (; e != null; e = e is AggregateException a ? a.InnerExceptions[0] : e.InnerException)
            {
                if (e is TaskCanceledException) return CefErrorCode.TimedOut;
                if (e is WebException w)
                {
                    if (w.Status == WebExceptionStatus.ConnectFailure) return CefErrorCode.ConnectionRefused;
                    if (w.Status == WebExceptionStatus.NameResolutionFailure) return CefErrorCode.NameNotResolved;
                    if (w.Status == WebExceptionStatus.Timeout) return CefErrorCode.TimedOut;
                }
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return CefErrorCode.ConnectionRefused;
                if (e is SocketException h && h.SocketErrorCode == SocketError.HostNotFound) return CefErrorCode.NameNotResolved;
            }
            return CefErrorCode.Failed;
        }

        private void SetLoading(bool value)
        {
            if (loading == value) return;
            loading = value;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(value));
        }

        private void Fail(int id, string url, CefErrorCode code)
        {
            if (!Current(id)) return;
            // ERR_CONNECTION_REFUSED and the like, as Chromium names them.
            string text = "ERR_" + Regex.Replace(code.ToString(), "(?<=.)([A-Z])", "_$1").ToUpperInvariant();
            LoadError?.Invoke(this, new LoadErrorEventArgs(frame, url, code, text));
            SetLoading(false);
        }

        private void Show(int id, string url, string html, int status, int? move)
        {
            if (!Current(id)) return;
            lock (history)
            {
                if (move == 0)
                {
                    history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
                    history.Add(url);
                    historyIndex++;
                }
                else if (move != null)
                {
                    historyIndex += move.Value;
                }
            }
            bool hadContext;
            lock (scriptLock)
            {
                hadContext = engine != null;
                engine = null;
                page = html;
            }
            if (hadContext) RenderProcessMessageHandler?.OnContextReleased(this, null, frame);
            Address = url;
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(this, url));
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(frame, url));
            Match match = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string title = match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value.Trim()) : url;
            lock (scriptLock) engine = CreateEngine(url, title);
            RenderProcessMessageHandler?.OnContextCreated(this, null, frame);
            TitleChanged?.Invoke(this, new TitleChangedEventArgs(title));
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(frame, url, status));
            if (Current(id)) SetLoading(false);
        }

        private void Download(int id, string url, string suggestedFileName, byte[] body)
        {
            var handler = DownloadHandler;
            if (handler == null || !handler.CanDownload(this, null, url, "GET"))
            {
                Fail(id, url, CefErrorCode.Aborted);
                return;
            }
            var item = new DownloadItem { IsValid = true, Url = url, SuggestedFileName = suggestedFileName, TotalBytes = body.Length };
            var callback = new BeforeDownloadCallback();
            handler.OnBeforeDownload(this, null, item, callback);
            // The navigation turns into a download: it ends as aborted and the page stays.
            Fail(id, url, CefErrorCode.Aborted);
            if (string.IsNullOrEmpty(callback.Path))
            {
                item.IsCancelled = true;
                handler.OnDownloadUpdated(this, null, item, new DownloadItemCallback());
                return;
            }
            item.FullPath = Path.GetFullPath(callback.Path);
            item.IsInProgress = true;
            handler.OnDownloadUpdated(this, null, item, new DownloadItemCallback());
            item.IsInProgress = false;
            try
            {
                File.WriteAllBytes(item.FullPath, body);
                item.ReceivedBytes = body.Length;
                item.IsComplete = true;
            }
            catch (Exception)
            {
                item.IsCancelled = true;
            }
            handler.OnDownloadUpdated(this, null, item, new DownloadItemCallback());
        }

        private Engine CreateEngine(string url, string title)
        {
            var context = new Engine();
            context.SetValue("document", new ScriptDocument { title = title });
            context.SetValue("location", new ScriptLocation { href = url });
            context.SetValue("alert", new Action<object>(message => Dialog(CefJsDialogType.Alert, message, null)));
            context.SetValue("confirm", new Func<object, bool>(message => Dialog(CefJsDialogType.Confirm, message, null) == true));
            context.SetValue("prompt", new Func<object, string, string>((message, text) => { Dialog(CefJsDialogType.Prompt, message, text); return null; }));
            context.SetValue("open", new Action<string>(Popup));
            context.Execute("var window = this;");
            return context;
        }

        private bool? Dialog(CefJsDialogType type, object message, string defaultPromptText)
        {
            var callback = new JsDialogCallback();
            bool suppress = false;
            bool handled = JsDialogHandler != null && JsDialogHandler.OnJSDialog(this, null, Address, type, Convert.ToString(message), defaultPromptText, callback, ref suppress);
            return handled ? callback.Success : null;
        }

        private void Popup(string targetUrl)
        {
            bool noJavascriptAccess = false;
            if (Uri.TryCreate(Address, UriKind.Absolute, out Uri page) && Uri.TryCreate(page, targetUrl, out Uri target)) targetUrl = target.AbsoluteUri;
            LifeSpanHandler?.OnBeforePopup(this, null, frame, targetUrl, string.Empty, WindowOpenDisposition.NewPopup, false, null, null, null, ref noJavascriptAccess, out IWebBrowser newBrowser);
        }

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            if (!IsBrowserInitialized) throw new Exception("The browser has not been initialized yet (its window does not exist).");
            lock (scriptLock)
            {
                if (engine == null) throw new Exception("Unable to execute javascript at this time, scripts can only be executed within a V8Context.");
            }
            return Task.Run(() =>
            {
                lock (scriptLock)
                {
                    try
                    {
                        object result = engine.Evaluate(script).ToObject();
                        if (result is double d && d == Math.Floor(d) && Math.Abs(d) <= int.MaxValue) result = (int)d;
                        return new JavascriptResponse { Success = true, Result = result };
                    }
                    catch (JavaScriptException e)
                    {
                        return new JavascriptResponse { Success = false, Message = "Uncaught " + e.Message };
                    }
                    catch (Exception e)
                    {
                        return new JavascriptResponse { Success = false, Message = e.Message };
                    }
                }
            });
        }

        public Task<bool> PrintToPdfAsync(string path)
        {
            string html;
            lock (scriptLock) html = page ?? string.Empty;
            return Task.Run(() =>
            {
                try
                {
                    string text = Regex.Replace(html, @"<(script|style|title)[^>]*>.*?</\1>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    text = Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " ")), @"\s+", " ").Trim();
                    var lines = new List<string>();
                    Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (title.Success) lines.Add(WebUtility.HtmlDecode(title.Groups[1].Value.Trim()));
                    for (int i = 0; i < text.Length; i += 90) lines.Add(text.Substring(i, Math.Min(90, text.Length - i)));
                    WritePdf(path, lines.Take(55));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        private static void WritePdf(string path, IEnumerable<string> lines)
        {
            var content = new StringBuilder("BT /F1 11 Tf 50 800 Td 14 TL\n");
            foreach (string line in lines)
                content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            content.Append("ET");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // Latin-1: one byte a character, so the offsets above are byte offsets.
            File.WriteAllBytes(path, Encoding.GetEncoding(28591).GetBytes(pdf.ToString()));
        }
    }
}
