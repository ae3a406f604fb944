using System.Security;

namespace atendimento.Configs
{
    /// <summary>
    /// The credentials of the service's control database and the keys of its stored access data:
    /// the agent's own database login (꼻.꼻꼟: user, password; the key complement the service
    /// encrypts with is the write key), and the previous password and the read key, hidden in the
    /// start's text table.
    /// </summary>
    public static class PersistenceHelper
    {
        public static string Username
        {
            get { return global::꼻.꼻꼟.꽀(); }
        }

        public static SecureString PWD
        {
            get { return global::꼻.꼻꼟.꽫(); }
        }

        /// <summary>The password as it was before the configuration was encrypted.</summary>
        public static string OldPWD
        {
            get { return atendimento.Services.TextosInicializacao.SenhaAnterior(); }
        }

        public static byte[] ChaveLeitura
        {
            get { return System.Text.Encoding.Default.GetBytes(atendimento.Services.TextosInicializacao.ChaveLeitura()); }
        }

        public static byte[] ChaveGravacao
        {
            get { return global::꼻.꼻꼟.꾃(); }
        }
    }
}
