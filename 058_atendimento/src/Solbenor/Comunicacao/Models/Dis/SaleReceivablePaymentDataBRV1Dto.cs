namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// SaleReceivablePaymentDataBRV1Dto
    /// </summary>
    public class SaleReceivablePaymentDataBRV1Dto
    {
        /// <summary>
        /// Discount amount
        /// </summary>
        public double Discount { get; set; }
    
        /// <summary>
        /// Interest amount of the payment
        /// </summary>
        public double Interest { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleReceivablePaymentDataBRV1Dto"/> class.
        /// </summary>
        public SaleReceivablePaymentDataBRV1Dto()
        {
        }
    }
}
