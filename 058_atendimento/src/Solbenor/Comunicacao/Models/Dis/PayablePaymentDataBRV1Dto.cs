namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    /// <summary>
    /// PayablePaymentDataBRV1Dto
    /// </summary>
    public class PayablePaymentDataBRV1Dto
    {
        /// <summary>
        /// Availability Date. Used by Samba in payable export
        /// </summary>
        public DateTime? AvailableAt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayablePaymentDataBRV1Dto"/> class.
        /// </summary>
        public PayablePaymentDataBRV1Dto()
        {
        }
    }
}
