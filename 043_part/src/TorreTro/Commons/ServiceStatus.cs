using atendimento;

namespace TorreTro.Commons
{
    /// <summary>
    /// The robotics API engine's status flags: the window's ControleErro (058) for the login error
    /// and its message and for the connection error (the same flags its request controller keeps),
    /// plus the forced-update flag of the next successful send.
    /// </summary>
    public static class ServiceStatus
    {
        private static volatile bool forceAtualizacao;

        /// <summary>Whether the last login failed (ControleErro.ibOcorreuErroLogin).</summary>
        public static void SetErrorMessageSequential(bool value)
        {
            ControleErro.ibOcorreuErroLogin = value;
        }

        public static void SetErrorMessage(string message)
        {
            ControleErro.isErroLogin = message;
        }

        public static bool IsConnectionError()
        {
            return ControleErro.ibOcorreuErroInternet;
        }

        public static void SetConnectionError(bool value)
        {
            ControleErro.ibOcorreuErroInternet = value;
        }

        /// <summary>A refused session starts a new login (the login error flag, as the window sets it).</summary>
        public static void SetReconnecting(bool value)
        {
            ControleErro.ibOcorreuErroLogin = value;
        }

        public static bool HasForceAtualizacao()
        {
            return forceAtualizacao;
        }

        public static void EnableForceAtualizacao(bool value)
        {
            forceAtualizacao = value;
        }
    }
}
