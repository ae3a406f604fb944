/*
 * Holds one process-wide proxy configuration in static properties and builds a WebProxy from it.
 */
using System.Net;

namespace Internet
{
    public static class DadosProxy
    {
        public static int iiPorta { get; set; }
        public static string isEndereco { get; set; }
        public static string isUsuario { get; set; }
        public static string isSenha { get; set; }
        public static bool ibUtilizaProxy { get; set; }
        /// <summary>
        /// With ibUtilizaProxy off it returns an address-less WebProxy rather than null, which
        /// sends requests directly.
        /// </summary>
        static public WebProxy getWebProxy()
        {
            WebProxy lWebProxy = new WebProxy();
            if (ibUtilizaProxy == true)
            {
                lWebProxy = new WebProxy(isEndereco, iiPorta);
                lWebProxy.Credentials = new NetworkCredential(isUsuario, isSenha);
            }
            return lWebProxy;
        }
    }
}
