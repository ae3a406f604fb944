namespace Servicos
{
    /// <summary>The proxy the agents' web requests go through, when one is used.</summary>
    public static class Shared
    {
        public static bool USE_PROXY;
        public static string HOST_PROXY;
        public static int PORTA_PROXY;
        public static string USUARIO_PROXY;
        public static string SENHA_PROXY;
    }
}
