using System.Net;

namespace TorreTro
{
    /// <summary>
    /// The proxy settings of the process as the TorreTro files read them; they are the ones the
    /// agent keeps in atendimento.DadosProxy (058). Obter gives the proxy to use, or null when the
    /// proxy is off.
    /// </summary>
    public static class ConfiguracaoProxy
    {
        public static bool UsarProxy
        {
            get { return atendimento.DadosProxy.ibUtilizaProxy; }
        }

        public static string Endereco
        {
            get { return atendimento.DadosProxy.isEnderecoProxy; }
        }

        public static int Porta
        {
            get { return atendimento.DadosProxy.iiPorta; }
        }

        public static string Usuario
        {
            get { return atendimento.DadosProxy.isUsuario; }
        }

        public static string Senha
        {
            get { return atendimento.DadosProxy.isSenha; }
        }

        public static IWebProxy Obter()
        {
            if (!UsarProxy)
            {
                return null;
            }

            WebProxy proxy = new WebProxy(Endereco, Porta);
            if (!string.IsNullOrEmpty(Usuario))
            {
                proxy.Credentials = new NetworkCredential(Usuario, Senha);
            }
            return proxy;
        }
    }
}
