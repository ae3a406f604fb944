namespace Comum
{
    /// <summary>
    /// Proxy settings of the HTTP clients (ConsultaQualificacaoCredito's ClienteHttp). Written from
    /// its caller: the proxy the service loads from the agent's settings at start (the window's
    /// DadosProxy, 058), under the names this caller reads.
    /// </summary>
    public static class Settings
    {
        public static bool UseProxyToHttpClient
        {
            get { return atendimento.DadosProxy.ibUtilizaProxy; }
        }

        public static string PROXY_HTTP
        {
            get { return atendimento.DadosProxy.isEnderecoProxy; }
        }

        public static int PROXY_HTTP_PORT
        {
            get { return atendimento.DadosProxy.iiPorta; }
        }

        public static string PROXY_HTTP_USERNAME
        {
            get { return atendimento.DadosProxy.isUsuario; }
        }

        public static string PROXY_HTTP_PASSWORD
        {
            get { return atendimento.DadosProxy.isSenha; }
        }
    }
}
