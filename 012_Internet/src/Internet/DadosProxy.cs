/*
 * Keeps one process-wide set of proxy settings in static properties and builds a WebProxy from
 * them on request. When ibUtilizaProxy is false the result is a default WebProxy with no address
 * or credentials.
 */
namespace Internet
{
    public static class DadosProxy
    {
        public static int iiPorta { set; get; }
        public static string isEndereco { set; get; }
        public static string isUsuario { set; get; }
        public static string isSenha { set; get; }
        public static bool ibUtilizaProxy { set; get; }

        public static System.Net.WebProxy getWebProxy()
        {
            System.Net.WebProxy lProxy = null;
            
            lProxy = new System.Net.WebProxy();

            if (ibUtilizaProxy)
            {
                // The address and port go into the proxy, and the user name and password become
                // its NetworkCredential.
                lProxy = new System.Net.WebProxy(isEndereco, iiPorta);
                lProxy.Credentials = new System.Net.NetworkCredential(isUsuario, isSenha);
            }

            return lProxy;
        }
    }
}
