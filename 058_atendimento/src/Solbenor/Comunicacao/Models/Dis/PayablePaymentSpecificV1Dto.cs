namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// PayablePaymentSpecificV1Dto
    /// </summary>
    public class PayablePaymentSpecificV1Dto
    {
        /// <summary>
        /// BR Samba Specific Fields.
        /// </summary>
        public PayablePaymentDataBRV1Dto BRSambaPaymentFields { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayablePaymentSpecificV1Dto"/> class.
        /// </summary>
        public PayablePaymentSpecificV1Dto()
        {
        }
    }
}
