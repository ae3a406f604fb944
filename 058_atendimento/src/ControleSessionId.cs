using System;

namespace atendimento
{
    /// <summary>
    /// The Windows session the agent runs in, as the login log records it.
    /// </summary>
    public static class ControleSessionId
    {
        public static string of_get_nomeUsuario()
        {
            return Environment.UserName;
        }
    }
}
