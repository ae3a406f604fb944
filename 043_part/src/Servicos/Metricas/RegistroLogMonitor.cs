namespace Servicos.Metricas
{
    /// <summary>
    /// The JSON record of the monitor log (ProgressClientRequest.PersistirLogMonitor). Written from
    /// its caller's initializer.
    /// </summary>
    public class RegistroLogMonitor
    {
        public string NomeMaquina { get; set; }

        public string Ip { get; set; }

        public string Instalacao { get; set; }

        public string IdMaquina { get; set; }

        public string DataHora { get; set; }

        public string Origem { get; set; }

        public string Versao { get; set; }

        public string Dados { get; set; }
    }
}
