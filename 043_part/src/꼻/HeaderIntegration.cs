/*
 * Collects key/value header entries in a list and returns that same list instance, so changes the
 * caller makes to it also change this object's contents.
 */
using System.Collections.Generic;

namespace 꼻
{
    public class HeaderIntegration
    {
        public const string 꾉꼰 = @"x-integration-key";
        public const string 꾉꾃 = @"Authorization";

        #region Propriedades

        private List<IntegrationKeyHeader> _headers;

        #endregion

        public HeaderIntegration()
        {
            _headers = new List<IntegrationKeyHeader>();
        }

        /// <summary>
        /// Each call appends a new entry, so calling twice with the same key keeps both entries
        /// rather than replacing the first.
        /// </summary>
        public void 꽀(string pKey, string pvalue)
        {
            var lnovo = new IntegrationKeyHeader();
            lnovo.Key = pKey;
            lnovo.Value = pvalue;

            _headers.Add(lnovo);
        }

        public List<IntegrationKeyHeader> 꽀()
        {
            return _headers;
        }
    }
}
