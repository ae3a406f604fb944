namespace Mensageria
{
    /// <summary>
    /// Classe que encapsula os campos dos dados de processamento. 
    /// (Baseado na tabela INVOICE_PRCS_TEXFILE)
    /// </summary>
    public class ProcessamentoModel
    {
        /// <summary>
        /// Gets ou sets o Id do inovice_prcs
        /// </summary>
        public long IdProcessamento { get; set; }

        /// <summary>
        /// Gets ou sets o seqüencial do processamento
        /// </summary>
        public long Sequencial { get; set; }

        /// <summary>
        /// Gets ou sets o path do audit trail gerado para o prcs
        /// </summary>
        public string CaminhoAuditTrail { get; set; }

        /// <summary>
        /// Gets ou sets a referência do xml gerado para o prcs
        /// </summary>
        public long ReferenciaXml { get; set; }
    }
}
