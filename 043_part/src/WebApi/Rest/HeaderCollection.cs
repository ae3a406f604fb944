using System.Collections.Generic;

namespace Rest
{
    /// <summary>
    /// Headers a web API caller adds to a request, in the order added. Written from its callers
    /// (ApiClient, and IntegrationService through RequestHeaders).
    /// </summary>
    public class HeaderCollection
    {
        private readonly List<Header> items = new List<Header>();

        public void Add(string name, string value)
        {
            items.Add(new Header(name, value));
        }

        public List<Header> Items()
        {
            return items;
        }
    }
}
