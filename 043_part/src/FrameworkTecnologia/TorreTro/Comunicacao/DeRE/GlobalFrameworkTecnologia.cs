namespace FrameworkTecnologia.TorreTro.Comunicacao.DeRE
{
    /// <summary>
    /// The proxy the DeRE web service is called through: the service's proxy settings (꽀.꾁) under
    /// the names the DeRE framework uses.
    /// </summary>
    public static class GlobalFrameworkTecnologia
    {
        public static bool HabilitarProxy
        {
            get { return 꽀.꾁.꽒꼫; }
        }

        public static string Host
        {
            get { return 꽀.꾁.꽒꾊; }
        }

        public static int Porta
        {
            get { return 꽀.꾁.꽒꼱; }
        }

        public static string Usuario
        {
            get { return 꽀.꾁.꽒꽟; }
        }

        public static string Senha
        {
            get { return 꽀.꾁.꽒꽌; }
        }
    }
}
