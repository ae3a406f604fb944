using atendimento;

namespace 꽀
{
    /// <summary>
    /// The session with the office service, shared by the whole process: the window's DadosSessao
    /// (058), which the login fills, under the service's names.
    /// </summary>
    public static class DadosSessaoServico
    {
        /// <summary>The office's serial number.</summary>
        public static string NumeroSerie
        {
            get { return DadosSessao.isNumeroSerie; }
            set { DadosSessao.isNumeroSerie = value; }
        }

        /// <summary>Address of the office service.</summary>
        public static string UrlAtendimento
        {
            get { return DadosSessao.isUrlAtendimento; }
            set { DadosSessao.isUrlAtendimento = value; }
        }

        /// <summary>The session id the login returned.</summary>
        public static string SessionId
        {
            get { return DadosSessao.isSessionID; }
            set { DadosSessao.isSessionID = value; }
        }

        /// <summary>The user the session was opened with.</summary>
        public static string Usuario
        {
            get { return DadosSessao.isUsuario; }
            set { DadosSessao.isUsuario = value; }
        }

        /// <summary>The database version reported to the service.</summary>
        public static string VersaoBanco
        {
            get { return DadosSessao.isVersaoBanco; }
            set { DadosSessao.isVersaoBanco = value; }
        }

        /// <summary>The session id of the migration service.</summary>
        public static string SessionIdMigracao
        {
            get { return DadosSessao.isSessionIDMigracao; }
            set { DadosSessao.isSessionIDMigracao = value; }
        }

        /// <summary>Seconds a worker waits for its turn in mono-user mode.</summary>
        public static long TempoEsperaMono
        {
            get { return DadosSessao.ilTempoEsperaMono; }
            set { DadosSessao.ilTempoEsperaMono = value; }
        }
    }
}
