namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// SaleReceivablePaymentDataBRV2Dto
    /// </summary>
    public class SaleReceivablePaymentDataBRV2Dto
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
        /// Fine amount of the payment
        /// </summary>
        public double Fine { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleReceivablePaymentDataBRV2Dto"/> class.
        /// </summary>
        public SaleReceivablePaymentDataBRV2Dto()
        {
        }
    }
}
