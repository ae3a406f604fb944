namespace atendimento.Configs
{
    /// <summary>
    /// The service's control data read from the registry at start (LauncherThread): the version
    /// file's path, the execution interval, the auxiliary DMP path, the integration hour and
    /// whether milliseconds are kept.
    /// </summary>
    public static class DadosArquivoVersao
    {
        public static string PathArquivoVersão { get; set; } = string.Empty;

        public static int ConfigIntervalExecMs { get; set; }

        public static string ConfigDMP02PathAux { get; set; } = string.Empty;

        public static string ConfigConfigHoraIntegracao { get; set; } = string.Empty;

        public static bool UtilizarGuardaMilisegundos { get; set; }
    }
}
