namespace Configuracao
{
    /// <summary>
    /// The service's encryption and connection settings as VerificaConfigInicial.RecuperaConfiguracoes
    /// loads them from its configuration row. Written from its caller.
    /// </summary>
    public static class ConfigAtendimento
    {
        public static string CodigoCriptografia;

        public static string ChaveCriptografia;

        public static bool TipoConexao;
    }
}
