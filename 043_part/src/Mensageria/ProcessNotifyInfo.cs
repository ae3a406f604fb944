namespace Mensageria
{
    /// <summary>
    /// Where a processed message is to be notified, as ProcessPayMsg.ObterProcessNotify fills it.
    /// Written from its caller: every field is read as text.
    /// </summary>
    public class ProcessNotifyInfo
    {
        public string Identificador { get; set; }

        public string ArquivoXml { get; set; }

        public string Servidor { get; set; }

        public string Porta { get; set; }

        public string Usuario { get; set; }

        public string ArquivoAuditTrail { get; set; }

        public string BaseDados { get; set; }

        public string Fila { get; set; }

        public string Destino { get; set; }
    }
}
