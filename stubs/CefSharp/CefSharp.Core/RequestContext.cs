// Stand-in for CefSharp's RequestContext and its cookie manager (CefSharp is not served here): a
// context keeps the preferences set on it (the stand-in browser reads "proxy") and a cookie store
// that its browsers send and fill over HTTP. Visits run on the thread pool, as CEF runs them on
// its own thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CefSharp
{
    public class RequestContext : IRequestContext
    {
        private readonly Dictionary<string, object> preferences = new Dictionary<string, object>();
        private readonly CookieManager cookieManager = new CookieManager();

        public ICookieManager GetCookieManager(object callback) => cookieManager;

        public bool SetPreference(string name, object value, out string error)
        {
            error = null;
            lock (preferences) preferences[name] = value;
            return true;
        }

        /// <summary>The stand-in's own read of a preference (null when unset).</summary>
        public object GetPreference(string name)
        {
            lock (preferences) return preferences.TryGetValue(name, out object value) ? value : null;
        }
    }

    public class CookieManager : ICookieManager
    {
        private readonly List<Cookie> cookies = new List<Cookie>();

        public bool SetCookie(string url, Cookie cookie)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return false;
            var stored = new Cookie
            {
                Name = cookie.Name,
                Value = cookie.Value,
                Domain = string.IsNullOrEmpty(cookie.Domain) ? uri.Host : cookie.Domain,
                Path = string.IsNullOrEmpty(cookie.Path) ? "/" : cookie.Path
            };
            lock (cookies)
            {
                cookies.RemoveAll(c => c.Name == stored.Name && c.Domain == stored.Domain && c.Path == stored.Path);
                cookies.Add(stored);
            }
            return true;
        }

        public bool DeleteCookies(string url = null, string name = null)
        {
            Uri uri = null;
            if (!string.IsNullOrEmpty(url) && !Uri.TryCreate(url, UriKind.Absolute, out uri)) return false;
            lock (cookies) cookies.RemoveAll(c => (uri == null || Matches(c, uri)) && (string.IsNullOrEmpty(name) || c.Name == name));
            return true;
        }

        public bool VisitAllCookies(ICookieVisitor visitor) => Visit(visitor, null);

        public bool VisitUrlCookies(string url, bool includeHttpOnly, ICookieVisitor visitor)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && Visit(visitor, uri);
        }

        /// <summary>The Cookie header value for a request to uri (null when no cookie matches).</summary>
        public string GetHeader(Uri uri)
        {
            lock (cookies)
            {
                var matching = cookies.Where(c => Matches(c, uri)).OrderByDescending(c => c.Path.Length).ToList();
                return matching.Count == 0 ? null : string.Join("; ", matching.Select(c => c.Name + "=" + c.Value));
            }
        }

        /// <summary>Stores the cookies of a response's Set-Cookie header.</summary>
        public void SetFromHeader(Uri uri, string setCookie)
        {
            var parsed = new System.Net.CookieContainer();
            parsed.SetCookies(uri, setCookie);
            foreach (System.Net.Cookie c in parsed.GetCookies(uri))
            {
                SetCookie(uri.AbsoluteUri, new Cookie { Name = c.Name, Value = c.Value, Domain = c.Domain.TrimStart('.'), Path = c.Path });
            }
        }

        private static bool Matches(Cookie cookie, Uri uri)
        {
            string domain = cookie.Domain.TrimStart('.');
            bool host = uri.Host.Equals(domain, StringComparison.OrdinalIgnoreCase)
                || uri.Host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase);
            return host && uri.AbsolutePath.StartsWith(cookie.Path, StringComparison.Ordinal);
        }

        private bool Visit(ICookieVisitor visitor, Uri uri)
        {
            List<Cookie> snapshot;
            lock (cookies) snapshot = cookies.Where(c => uri == null || Matches(c, uri)).ToList();
            Task.Run(() =>
            {
                for (int i = 0; i < snapshot.Count; i++)
                {
                    bool delete = false;
                    bool goOn = visitor.Visit(snapshot[i], i, snapshot.Count, ref delete);
                    if (delete) lock (cookies) cookies.Remove(snapshot[i]);
                    if (!goOn) break;
                }
                visitor.Dispose();
            });
            return true;
        }
    }
}
