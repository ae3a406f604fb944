namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    
    /// <summary>
    /// PayableInstallmentPaymentExportV2Dto
    /// </summary>
    public class PayableInstallmentPaymentExportV2Dto
    {
        /// <summary>
        /// Detailed PayableInstallment Payable Id. If payableInstallmentPayment is not null we make a split payment. 
        /// </summary>
        public System.Nullable<System.Guid> PayableId { get; set; }
    
        /// <summary>
        /// Installment Payable Id.  
        /// </summary>
        public System.Guid PayableInstallmentId { get; set; }
    
        /// <summary>
        /// Payment date (DateTime).
        /// </summary>
        public DateTime EntryDate { get; set; }
    
        /// <summary>
        /// Payment amount decimal.
        /// </summary>
        public decimal Amount { get; set; }
    
        /// <summary>
        /// Discount Amount (decimal).
        /// </summary>
        public decimal Discount { get; set; }
    
        /// <summary>
        /// Interest amount (decimal).
        /// </summary>
        public decimal Interest { get; set; }
    
        /// <summary>
        /// Fine Amount (decimal).
        /// </summary>
        public decimal Fine { get; set; }
    
        /// <summary>
        /// Financial account destination of the payment. (Guid).
        /// </summary>
        public System.Guid AccountId { get; set; }
    
        /// <summary>
        /// Entry number.
        /// Document that references the financial record (Varchar(10)).
        /// </summary>
        public string EntryNumber { get; set; }

        /// <summary>
        /// Inhouse Country Specific
        /// Object that holds country specifics for this dto.
		/// </summary>
		public PayablePaymentSpecificV1Dto CountrySpecificData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayableInstallmentPaymentExportV2Dto"/> class.
        /// </summary>
        public PayableInstallmentPaymentExportV2Dto()
        {
        }
    }
}
