using System;

namespace 꽒
{
    /// <summary>
    /// An error message returned by the collective-agreement API. Written from its callers.
    /// </summary>
    public class ExcecaoApiMonitorSindical : Exception
    {
        public ExcecaoApiMonitorSindical(string mensagem) : base(mensagem) { }
    }
}
