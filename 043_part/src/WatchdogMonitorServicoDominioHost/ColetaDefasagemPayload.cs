namespace WatchdogMonitorServicoDominioHost
{
    /// <summary>
    /// The JSON collection row VerificadorAtualizacao stores for an update lag. Written from its
    /// caller's initializer.
    /// </summary>
    public class ColetaDefasagemPayload
    {
        public string Versao { get; set; }

        public string DataUltimaAtualizacao { get; set; }

        public string DataColeta { get; set; }

        public string Funcionalidade { get; set; }

        public string Objeto { get; set; }
    }
}
