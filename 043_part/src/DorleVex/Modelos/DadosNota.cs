using System;

namespace DorleVex
{
    /// <summary>
    /// A note's row (ProcessamentoLote.ObterDadosNota): the XML sent and its return, the send's and
    /// the consult's codes, messages and dates, and the receipt. Written from its caller.
    /// </summary>
    public class DadosNota
    {
        public int ID { get; set; }
        public int SequenciaNota { get; set; }
        public int IdNota { get; set; }
        public string XmlEnvio { get; set; }
        public int CodigoRetornoEnvio { get; set; }
        public string MensagemRetornoEnvio { get; set; }
        public DateTime DataEnvio { get; set; }
        public string Recibo { get; set; }
        public int CodigoRetornoConsulta { get; set; }
        public string MensagemRetornoConsulta { get; set; }
        public DateTime DataConsulta { get; set; }
        public string XmlRetornoConsulta { get; set; }
        public string XmlRetornoEnvio { get; set; }
    }
}
