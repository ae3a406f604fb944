namespace FrameworkTecnologia.TorreTro.Comunicacao.DeRE
{
    /// <summary>
    /// The proxy the DeRE web service is called through: the service's proxy settings (꽀.DadosProxyServico) under
    /// the names the DeRE framework uses.
    /// </summary>
    public static class GlobalFrameworkTecnologia
    {
        public static bool HabilitarProxy
        {
            get { return 꽀.DadosProxyServico.UtilizaProxy; }
        }

        public static string Host
        {
            get { return 꽀.DadosProxyServico.EnderecoProxy; }
        }

        public static int Porta
        {
            get { return 꽀.DadosProxyServico.Porta; }
        }

        public static string Usuario
        {
            get { return 꽀.DadosProxyServico.Usuario; }
        }

        public static string Senha
        {
            get { return 꽀.DadosProxyServico.Senha; }
        }
    }
}
