namespace atendimento.Configs
{
    /// <summary>
    /// The service's general parameters loaded at start (LauncherThread): the access key, the
    /// access data (open and encrypted with the write key) and the last version reserve.
    /// </summary>
    public static class ParametrosGerais
    {
        public static string ChaveAcesso { get; set; } = string.Empty;

        public static string DadosAcesso { get; set; } = string.Empty;

        public static string DadosAcessoCriptografados { get; set; } = string.Empty;

        public static string LastVersionReserve { get; set; } = string.Empty;
    }
}
