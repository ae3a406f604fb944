namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// PayableExportV1Dto
    /// </summary>
    public class PayableExportV1Dto
    {
        /// <summary>
        /// VendorId
        /// the vendor id
        /// </summary>
        public System.Guid VendorId { get; set; }
    
        /// <summary>
        /// ContactId
        /// the contact id
        /// </summary>
        public System.Guid ContactId { get; set; }
    
        /// <summary>
        /// CategoryId
        /// the category id. 
        /// if CategoryId not informed category "A VER" will be assigned. 
        /// </summary>
        public System.Guid CategoryId { get; set; }
    
        /// <summary>
        /// Description
        /// The payable decription. appears in description field on payale installment screen. 
        /// </summary>
        public string Description { get; set; }
    
        /// <summary>
        /// Amount
        /// decimal amount with delimiter platform
        /// pattern: ^(?!0*[.,]0*$)[0-9]{0,10}([.,][0-9]{1,2})?$
        /// </summary>
        public decimal Amount { get; set; }
    
        /// <summary>
        /// Entry date
        /// </summary>
        public DateTime EntryDate { get; set; }
    
        /// <summary>
        /// FiscalDocumentType
        /// mandatory for BR
        /// used to get the fiscal document type id and convert this to payable fiscal document type
        /// if null it is considered FiscalDocumentType ‘OUT’
        /// </summary>
        public FiscalDocumentTypeV1Dto FiscalDocumentType { get; set; }
    
        /// <summary>
        /// InvoiceNumber
        /// needed to write in payable.
        /// </summary>
        public string InvoiceNumber { get; set; }
    
        /// <summary>
        /// Vendor
        /// vendors fields. required if vendorId is null, else it is ignored. 
        /// </summary>
        public VendorExportV1Dto Vendor { get; set; }
    
        /// <summary>
        /// PayableInstallments
        /// Contains a list with the payable installment. 
        /// required if the installment ducument is not informed. 
        /// </summary>
        public IList<PayableInstallmentExportV1Dto> PayableInstallments { get; set; }
    
        /// <summary>
        /// Installments
        /// list or payable installments. 
        /// required if paymabelInstallment element is null, else it is ignored. 
        /// </summary>
        public PayableInstallmentsDto Installments { get; set; }
    
        /// <summary>
        /// PaidInFull
        /// ignored atm, is used for Inhouse services
        /// </summary>
        public bool PaidInFull { get; set; }

        /// <summary>
        /// Country Specific
        /// Country specific fields, check payable specific documentation.
		/// </summary>
		public PayableSpecificV1Dto CountrySpecificData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayableExportV1Dto"/> class.
        /// </summary>
        public PayableExportV1Dto()
        {
        }
    }
}
