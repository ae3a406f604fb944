namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    /// <summary>
    /// ProductExportV1Dto
    /// </summary>
    public class ProductExportV1Dto
    {
        /// <summary>
        /// User defined product id. 
        /// </summary>
        public string InternalCode { get; set; }
    
        /// <summary>
        /// The product name. 
        /// </summary>
        public string Name { get; set; }
    
        /// <summary>
        /// Product ncm. 
        /// </summary>
        public int Ncm { get; set; }
    
        /// <summary>
        /// Product cest. 
        /// </summary>
        public int Cest { get; set; }
    
        /// <summary>
        /// Product measure unit. 
        /// </summary>
        public string MeasureUnit { get; set; }
    
        /// <summary>
        /// Quantity
        /// </summary>
        public long Quantity { get; set; }
    
        /// <summary>
        /// Product rate. 
        /// </summary>
        public decimal Rate { get; set; }
    
        /// <summary>
        /// Product Discount. 
        /// </summary>
        public decimal Discount { get; set; }
    
        /// <summary>
        /// nfe's shipment amount
        /// </summary>
        public decimal ShipmentAmount { get; set; }
    
        /// <summary>
        /// nfe's insurance amount
        /// </summary>
        public decimal InsuranceAmount { get; set; }
    
        /// <summary>
        /// nfe's others expenses
        /// </summary>
        public decimal OtherExpensesAmount { get; set; }
    
        /// <summary>
        /// cfop of nfe item
        /// </summary>
        public string Cfop { get; set; }
    
        /// <summary>
        /// csosn of nfe item
        /// </summary>
        public int Csosn { get; set; }
    
        /// <summary>
        /// BasisCalculationIcms of nfe item
        /// </summary>
        public decimal BasisCalculationIcms { get; set; }
    
        /// <summary>
        /// IcmsRate of nfe item
        /// </summary>
        public decimal IcmsRate { get; set; }
    
        /// <summary>
        /// IpiCst of nfe item
        /// </summary>
        public string IpiCst { get; set; }
    
        /// <summary>
        /// BasisCalculationIpi of nfe item
        /// </summary>
        public decimal BasisCalculationIpi { get; set; }
    
        /// <summary>
        /// IpiRate of nfe item
        /// </summary>
        public decimal IpiRate { get; set; }
    
        /// <summary>
        /// Ipi of nfe item
        /// </summary>
        public decimal Ipi { get; set; }
    
        /// <summary>
        /// BasisCalculationIcmsSt of nfe item
        /// </summary>
        public decimal BasisCalculationIcmsSt { get; set; }
    
        /// <summary>
        /// IcmsStRate of nfe item
        /// </summary>
        public decimal IcmsStRate { get; set; }
    
        /// <summary>
        /// IcmsSt of nfe item
        /// </summary>
        public decimal IcmsSt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductExportV1Dto"/> class.
        /// </summary>
        public ProductExportV1Dto()
        {
        }
    }
}
