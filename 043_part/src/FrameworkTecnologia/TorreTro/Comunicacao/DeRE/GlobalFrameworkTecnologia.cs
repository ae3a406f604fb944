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
            get { return 꽀.DadosProxyServico.꽒꼫; }
        }

        public static string Host
        {
            get { return 꽀.DadosProxyServico.꽒꾊; }
        }

        public static int Porta
        {
            get { return 꽀.DadosProxyServico.꽒꼱; }
        }

        public static string Usuario
        {
            get { return 꽀.DadosProxyServico.꽒꽟; }
        }

        public static string Senha
        {
            get { return 꽀.DadosProxyServico.꽒꽌; }
        }
    }
}
