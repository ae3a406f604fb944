/*
 * Proxy settings for the whole process; ibUtilizaProxy starts false and the other fields start at
 * their defaults.
 */
namespace atendimento
{
    public static class DadosProxy
    {
        public static int iiPorta;
        public static string isEnderecoProxy;
        public static string isUsuario;
        public static string isSenha;
        public static bool ibUtilizaProxy = false;
    }
}
