using System;

namespace 꽒
{
    /// <summary>
    /// An error message returned by the collective-agreement API. Written from its callers.
    /// </summary>
    public class 꽒꽧 : Exception
    {
        public 꽒꽧(string mensagem) : base(mensagem) { }
    }
}
