namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// SaleReceivablePaymentSpecificV1Dto
    /// </summary>
    public class SaleReceivablePaymentSpecificV1Dto
    {
        /// <summary>
        /// BR Samba Specific Fields.
        /// </summary>
        public SaleReceivablePaymentDataBRV1Dto BRSambaPaymentFields { get; set; }

        /// <summary>
        /// BR Samba Specific Export Fields.
		/// </summary>
		public PaymentExportDataBRV1Dto BRSambaPaymentExportFields { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleReceivablePaymentSpecificV1Dto"/> class.
        /// </summary>
        public SaleReceivablePaymentSpecificV1Dto()
        {
        }
    }
}
