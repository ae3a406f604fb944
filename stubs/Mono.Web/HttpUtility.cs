// Stand-in for Mono.Web's HttpUtility (the package is not served here): the query parser that
// 023's sign-in window calls, handed on to the framework's System.Web.HttpUtility.
using System.Collections.Specialized;

namespace Mono.Web
{
    public static class HttpUtility
    {
        public static NameValueCollection ParseQueryString(string query) => System.Web.HttpUtility.ParseQueryString(query);
    }
}
