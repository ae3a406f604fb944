namespace 꽀
{
    /// <summary>
    /// Process-wide state flags the service's workers share (the service's counterpart of the flags
    /// the window keeps in 058's InteracaoBanco and DadosSessao): the session that must be renewed
    /// before sending (set at every start, so the first pass logs in), the monitored service being
    /// unavailable, and the version mismatch found by the stop check.
    /// </summary>
    public static class EstadoProcesso
    {
        private static volatile bool sessaoRenovar;
        private static volatile bool servicoIndisponivel;
        private static volatile bool versaoIncompativel;
        private static volatile bool iniciado;

        /// <summary>True while the session to the office service must be renewed before sending.</summary>
        public static bool SessaoRenovar()
        {
            return sessaoRenovar;
        }

        public static void DefinirSessaoRenovar(bool valor)
        {
            sessaoRenovar = valor;
        }

        /// <summary>Marks the start of the service's workers.</summary>
        public static void DefinirIniciado(bool valor)
        {
            iniciado = valor;
        }

        /// <summary>Set when the monitored service answers as stopped.</summary>
        public static void DefinirServicoIndisponivel(bool valor)
        {
            servicoIndisponivel = valor;
        }

        /// <summary>Set when the stop check finds the database and the service in different versions.</summary>
        public static bool VersaoIncompativel()
        {
            return versaoIncompativel;
        }

        public static void DefinirVersaoIncompativel(bool valor)
        {
            versaoIncompativel = valor;
        }

        /// <summary>Why sending is held back, for the log; empty when it is not.</summary>
        public static string MotivoEnvioRetido()
        {
            if (sessaoRenovar)
            {
                return "sessão com o servidor a renovar.";
            }
            if (servicoIndisponivel)
            {
                return "serviço monitorado indisponível.";
            }
            if (versaoIncompativel)
            {
                return "versão do banco de dados incompatível.";
            }
            return string.Empty;
        }
    }
}
