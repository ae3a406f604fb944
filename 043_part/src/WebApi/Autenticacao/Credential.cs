using System;

namespace Autenticacao
{
    /// <summary>
    /// The credential a web API client authenticates with: its token, sent as a Bearer value
    /// (ApiClient). Written from its callers.
    /// </summary>
    public class Credential
    {
        private readonly Guid token;

        public Credential(Guid token)
        {
            this.token = token;
        }

        public Guid Token()
        {
            return token;
        }
    }
}
