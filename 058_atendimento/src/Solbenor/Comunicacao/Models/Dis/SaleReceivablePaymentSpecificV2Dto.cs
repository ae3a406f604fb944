namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// SaleReceivablePaymentSpecificV2Dto
    /// </summary>
    public class SaleReceivablePaymentSpecificV2Dto
    {
        /// <summary>
        /// BR Samba Specific Fields.
        /// </summary>
        public SaleReceivablePaymentDataBRV2Dto BRSambaPaymentFields { get; set; }

        /// <summary>
        /// BR Samba Specific Export Fields.
		/// </summary>
		public PaymentExportDataBRV1Dto BRSambaPaymentExportFields { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleReceivablePaymentSpecificV2Dto"/> class.
        /// </summary>
        public SaleReceivablePaymentSpecificV2Dto()
        {
        }
    }
}
