using System.Collections.Generic;

namespace 꼻
{
    public class 꼻꾈
    {
        public const string 꾉꼰 = @"x-integration-key";
        public const string 꾉꾃 = @"Authorization";

        #region Propriedades

        private List<꼻꽒> _headers;

        #endregion

        public 꼻꾈()
        {
            _headers = new List<꼻꽒>();
        }

        public void 꽀(string pKey, string pvalue)
        {
            var lnovo = new 꼻꽒();
            lnovo.Key = pKey;
            lnovo.Value = pvalue;

            _headers.Add(lnovo);
        }

        public List<꼻꽒> 꽀()
        {
            return _headers;
        }
    }
}
