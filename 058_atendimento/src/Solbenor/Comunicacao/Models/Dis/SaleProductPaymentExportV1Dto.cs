namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    using System.Linq;
    
    /// <summary>
    /// SaleProductPaymentExportV1Dto
    /// </summary>
    public class SaleProductPaymentExportV1Dto
    {
        /// <summary>
        /// The related product sale id.
        /// </summary>
        public Guid SaleId { get; set; }
    
        /// <summary>
        /// Solbenor generated ID for sales receivable payment
        /// </summary>
        public Guid SaleReceivableId { get; set; }
    
        /// <summary>
        /// Financial account destination of the payment.
        /// </summary>
        public Guid BankAccountId { get; set; }
    
        /// <summary>
        /// Payment date.
        /// </summary>
        public System.Nullable<DateTime> DatePaid { get; set; }
    
        /// <summary>
        /// The total amount received with this payment.
        /// </summary>
        public decimal AmountReceived { get; set; }
    
        /// <summary>
        /// NfeModel
        /// </summary>
        public Nullable<int> NfeModel { get; set; }
    
        /// <summary>
        /// FiscalDocumentSeries
        /// </summary>
        public Nullable<int> FiscalDocumentSeries { get; set; }
    
        /// <summary>
        /// SubSeries
        /// </summary>
        public Nullable<int> SubSeries { get; set; }
    
        /// <summary>
        /// CustomerNationalIdentity
        /// </summary>
        public string CustomerNationalIdentity { get; set; }
    
        /// <summary>
        /// NfeNumber
        /// </summary>
        public Nullable<long> NfeNumber { get; set; }
    
        /// <summary>
        /// DueDate
        /// </summary>
        public DateTime? DueDate { get; set; }
        
        /// <summary>
        /// CountrySpecific
        /// specific fields from countries.
		/// </summary>
		public SaleReceivablePaymentSpecificV1Dto CountrySpecificData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleProductPaymentExportV1Dto"/> class.
        /// </summary>
        public SaleProductPaymentExportV1Dto()
        {
        }
    }
}
