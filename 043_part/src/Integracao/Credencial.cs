using System;

namespace Integracao
{
    /// <summary>
    /// The credential ServicoIntegracao sends with (ClienteToken): the web API clients' Credential,
    /// whose token is the key sent as the Bearer value, under the names this caller uses.
    /// </summary>
    public class Credencial : Autenticacao.Credential
    {
        public Credencial(Guid chave)
            : base(chave)
        {
        }

        public Guid ObterChave()
        {
            return this.Token();
        }
    }
}
