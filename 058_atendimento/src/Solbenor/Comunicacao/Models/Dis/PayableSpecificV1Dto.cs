namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// PayableSpecificV1Dto
    /// </summary>
    public class PayableSpecificV1Dto
    {
        /// <summary>
        /// BR Samba Specific Fields.
        /// </summary>
        public PayableDataBRV1Dto BRSambaPayableFields { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayableSpecificV1Dto"/> class.
        /// </summary>
        public PayableSpecificV1Dto()
        {
        }
    }
}
