/*
 * Static session state shared across the process: session IDs, credentials, serial number,
 * database version and service URLs. It also holds a wait time that defaults to 60 and login flags
 * that start false.
 */
namespace atendimento
{
    public static class DadosSessao
    {
        public static string isSessionID;
        public static string isSessionIDMigracao;
        public static string isUsuario;
        public static string isSenha;
        public static string isNumeroSerie;
        public static string isVersaoBanco;
        public static string isUrlAtendimento;
        public static string isUrlMigracaoAtendimento;
        public static long ilTempoEsperaMono = 60;
        public static bool ibRealizandoLogin = false;
        public static bool ibLoginGerenteValido;
    }
}
