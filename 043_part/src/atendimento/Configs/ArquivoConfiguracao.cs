namespace atendimento.Configs
{
    /// <summary>
    /// The service's configuration file in the product's folder, read when the service starts
    /// (LauncherThread): the data source of its control database (BancoControle). The file is the
    /// one 꽫.LeitorConfiguracao reads; its name and the key of the value are hidden in the
    /// start's text table, so loading fails plainly.
    /// </summary>
    public static class ArquivoConfiguracao
    {
        public static string BancoControle { get; private set; } = string.Empty;

        public static void Inicializar(string caminhoBase)
        {
            global::꽫.LeitorConfiguracao leitor = new global::꽫.LeitorConfiguracao(System.IO.Path.Combine(caminhoBase, atendimento.Services.TextosInicializacao.ArquivoConfiguracao()));
            BancoControle = leitor.LerValor(atendimento.Services.TextosInicializacao.ChaveBancoControle(), false, string.Empty);
        }
    }
}
