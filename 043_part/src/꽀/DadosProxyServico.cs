using atendimento;

namespace 꽀
{
    /// <summary>
    /// The proxy the requests go through: the window's DadosProxy (058), which the service loads
    /// from the agent's settings at start (ControleServico.carregarInformacoesProxy).
    /// </summary>
    public static class DadosProxyServico
    {
        public static bool UtilizaProxy
        {
            get { return DadosProxy.ibUtilizaProxy; }
            set { DadosProxy.ibUtilizaProxy = value; }
        }

        public static string EnderecoProxy
        {
            get { return DadosProxy.isEnderecoProxy; }
            set { DadosProxy.isEnderecoProxy = value; }
        }

        public static int Porta
        {
            get { return DadosProxy.iiPorta; }
            set { DadosProxy.iiPorta = value; }
        }

        public static string Usuario
        {
            get { return DadosProxy.isUsuario; }
            set { DadosProxy.isUsuario = value; }
        }

        public static string Senha
        {
            get { return DadosProxy.isSenha; }
            set { DadosProxy.isSenha = value; }
        }
    }
}
