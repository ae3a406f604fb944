/*
 * Plain holder for one header key and its value.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace 꼻
{
    public class IntegrationKeyHeader
    {
        #region Propriedades

        public string Key { get; set; }
        public string Value { get; set; }

        #endregion
    }
}
