namespace BridaVik
{
    /// <summary>
    /// Process-wide proxy settings shared by every request, set through Exports.SetProxy; the
    /// values persist until the next call.
    /// </summary>
    public static class DadosProxy
    {
        public static int iiPorta;
        public static string isEnderecoProxy;
        public static string isUsuario;
        public static string isSenha;

        public static bool ibUtilizaProxy;
    }
}
