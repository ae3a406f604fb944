/*
 * Holds proxy settings process-wide in public static fields. setDados overwrites all five
 * together, so each call replaces any earlier settings.
 */
namespace EstruturaDocumentsOnvio.Internet
{
    public static class DadosProxy
    {
        public static int iiPorta;
        public static string isEnderecoProxy;
        public static string isUsuario;
        public static string isSenha;

        public static bool ibUtilizaProxy;

        public static void setDados(bool abUtiliza, string asEndereco, int aiPorta, string asUsuario, string asSenha)
        {
            ibUtilizaProxy = abUtiliza;
            isEnderecoProxy = asEndereco;
            iiPorta = aiPorta;
            isUsuario = asUsuario;
            isSenha = asSenha;
        }
    }
}
