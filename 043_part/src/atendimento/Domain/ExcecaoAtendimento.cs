using System;

namespace atendimento.Domain
{
    /// <summary>
    /// A failure of a service call of the service (entitlement query and the like), with the
    /// message to log.
    /// </summary>
    public class ExcecaoAtendimento : Exception
    {
        public ExcecaoAtendimento(string mensagem) : base(mensagem)
        {
        }
    }
}
