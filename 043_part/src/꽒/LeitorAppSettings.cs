namespace 꽒
{
    /// <summary>
    /// The application configuration value of a key (appSettings), which the certificate sender reads
    /// after the registry; written from that caller.
    /// </summary>
    public static class LeitorAppSettings
    {
        public static string 꽀(string chave)
        {
            return System.Configuration.ConfigurationManager.AppSettings[chave];
        }
    }
}
