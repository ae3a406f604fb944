/*
 * Collects cookies handed over by a CefSharp cookie visit into a name-to-value map, then answers
 * single-name lookups and builds a brace-wrapped list of every collected pair.
 */
using CefSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Chromium
{
    internal class CookieVisitorCustom : ICookieVisitor, IDisposable
    {
        public bool IsReady { get; set; }
        private Dictionary<string, string> _cookies = new Dictionary<string, string>{
        };

        public CookieVisitorCustom()
        {
            IsReady = true;
        }

        public bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie)
        {
            try
            {
                // Cookies sharing a name, even from different domains or paths, collapse into one
                // entry holding the last value visited.
                if (_cookies.ContainsKey(cookie.Name))
                {
                    _cookies[cookie.Name] = cookie.Value.ToString();
                }
                else
                {
                    _cookies.Add(cookie.Name, cookie.Value.ToString());
                }
                // count is the zero-based position, so with total 3 visits 0 and 1 leave IsReady
                // false and visit 2 sets it true.
                IsReady = (count == (total - 1));
            }
            catch (Exception e)
            {
                MessageBox.Show("CookieMonster.Visit exception: " + e.ToString());
            }

            // Returning true asks CEF to keep visiting the remaining cookies.
            return true;
        }

        public void Dispose()
        {
        }

        public string getValue(string name)
        {
            return (_cookies.ContainsKey(name) ? _cookies[name].ToString() : "");
        }
        public string getCookieList()
        {
            // Keys are quoted and values inserted as they are, so a=1 and b=x give {"a": 1,"b":
            // x}.
            var items = _cookies.Select(d => string.Format("\"{0}\": {1}", d.Key, string.Join(",", d.Value)));
            return "{" + string.Join(",", items) + "}";
        }
    }
}
