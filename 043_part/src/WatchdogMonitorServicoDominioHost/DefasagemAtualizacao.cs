namespace WatchdogMonitorServicoDominioHost
{
    /// <summary>
    /// An update lag found by VerificadorAtualizacao (the last update more than 10 days ago).
    /// Written from its caller: the version, the last update's date and the check's date, as text.
    /// </summary>
    public class DefasagemAtualizacao
    {
        public string Versao { get; set; }

        public string DataUltimaAtualizacao { get; set; }

        public string DataVerificacao { get; set; }
    }
}
