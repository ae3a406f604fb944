namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// FiscalDocumentTypeV1Dto
    /// </summary>
    public class FiscalDocumentTypeV1Dto
    {
        /// <summary>
        /// Name of the FiscalDocumentType
        /// </summary>
        public virtual string Name { get;set; }
    
        /// <summary>
        /// Country of the FiscalDocumentType (BR,ES,MX,RSA)
        /// </summary>
        public virtual string CountryCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FiscalDocumentTypeV1Dto"/> class.
        /// </summary>
        public FiscalDocumentTypeV1Dto()
        {
        }
    }
}
