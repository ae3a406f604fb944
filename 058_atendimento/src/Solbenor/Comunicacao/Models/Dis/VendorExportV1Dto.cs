namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// VendorExportV1Dto
    /// </summary>
    public class VendorExportV1Dto
    {
        /// <summary>
        /// Active
        /// </summary>
        public virtual bool Active { get;set; }

        /// <summary>
        /// Notes
        /// </summary>
        public virtual string Notes { get; set; }
    
        /// <summary>
        /// CompanyName
        /// </summary>
        public string CompanyName { get; set; }
    
        /// <summary>
        /// DisplayAs
        /// </summary>
        public string DisplayAs { get; set; }
    
        /// <summary>
        /// NationalIdentityKindId
        /// Indicates the type of national identity
        /// </summary>
        public string NationalIdentityKindId { get; set; }
    
        /// <summary>
        /// NationalIdentity
        /// </summary>
        public string NationalIdentity { get; set; }
    
        /// <summary>
        /// Email
        /// </summary>
        public string Email { get; set; }
    
        /// <summary>
        /// PhoneNumber
        /// </summary>
        public string PhoneNumber { get; set; }
    
        /// <summary>
        /// PhoneType
        /// </summary>
        public string PhoneType { get; set; }
    
        /// <summary>
        /// AddressLine1
        /// </summary>
        public string AddressLine1 { get; set; }
    
        /// <summary>
        /// AddressLine2
        /// </summary>
        public string AddressLine2 { get; set; }
    
        /// <summary>
        /// AddressLine3
        /// </summary>
        public string AddressLine3 { get; set; }
    
        /// <summary>
        /// Zip
        /// </summary>
        public string Zip { get; set; }
    
        /// <summary>
        /// StateProvince
        /// </summary>
        public string StateProvince { get; set; }
    
        /// <summary>
        /// City
        /// </summary>
        public string City { get; set; }
    
        /// <summary>
        /// County
        /// </summary>
        public string County { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VendorExportV1Dto"/> class.
        /// </summary>
        public VendorExportV1Dto()
        {
        }
    }
}
