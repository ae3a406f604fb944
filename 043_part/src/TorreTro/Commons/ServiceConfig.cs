using atendimento;

namespace TorreTro.Commons
{
    /// <summary>
    /// The robotics API engine's settings: the session hash, the server address and the wait
    /// after a login are the window's session data (058 DadosSessao: isSessionID,
    /// isUrlAtendimento, ilTempoEsperaMono); the routine, execution type, database and software
    /// house the authentication is asked for are set by whoever sets the engine up.
    /// </summary>
    public static class ServiceConfig
    {
        public static string Routine { get; set; } = string.Empty;

        public static string ExecutionType { get; set; } = string.Empty;

        public static string Database { get; set; } = string.Empty;

        public static string SoftwareHouse { get; set; } = string.Empty;

        public static string Hash
        {
            get { return DadosSessao.isSessionID; }
            set { DadosSessao.isSessionID = value; }
        }

        public static string DorleVexUrl
        {
            get { return DadosSessao.isUrlAtendimento; }
            set { DadosSessao.isUrlAtendimento = value; }
        }

        public static long TimeSleep
        {
            get { return DadosSessao.ilTempoEsperaMono; }
            set { DadosSessao.ilTempoEsperaMono = value; }
        }
    }
}
