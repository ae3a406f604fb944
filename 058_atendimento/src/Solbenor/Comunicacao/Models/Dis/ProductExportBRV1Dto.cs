namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    
    /// <summary>
    /// ProductExportBRV1Dto
    /// </summary>
    public class ProductExportBRV1Dto
    {
        /// <summary>
        /// Product Cross Reference Id in the origin database.
        /// </summary>
        public string Id { get; set; }
    
        /// <summary>
        /// Product Internal Code in the origin database.
        /// </summary>
        public string InternalCode { get; set; }
    
        /// <summary>
        /// Product Name.
        /// </summary>
        public string Name { get; set; }
    
        /// <summary>
        /// Product ncm informationted. 
        /// required to Brazil
        /// </summary>
        public string Ncm { get; set; }
    
        /// <summary>
        /// Product cest informed.
        /// </summary>
        public string Cest { get; set; }
    
        /// <summary>
        /// Product measure unit.
        /// </summary>
        public string MeasureUnit { get; set; }
    
        /// <summary>
        /// Quantity purchsed.
        /// </summary>
        public decimal Quantity { get; set; }
    
        /// <summary>
        /// Product rate.
        /// </summary>
        public decimal Rate { get; set; }
    
        /// <summary>
        /// Product Amount.
        /// </summary>
        public decimal Amount { get; set; }
    
        /// <summary>
        /// Product discount.
        /// </summary>
        public decimal Discount { get; set; }
    
        /// <summary>
        /// nfe's shipment amount
        /// </summary>
        public double ShipmentAmount { get; set; }
    
        /// <summary>
        /// nfe's insurance amount
        /// </summary>
        public double InsuranceAmount { get; set; }
    
        /// <summary>
        /// nfe's others expenses amount
        /// </summary>
        public double OtherExpensesAmount { get; set; }
    
        /// <summary>
        /// cfop of nfe item.
        /// </summary>
        public string Cfop { get; set; }
    
        /// <summary>
        /// csosn of nfe item.
        /// </summary>
        public string Csosn { get; set; }
    
        /// <summary>
        /// BasisCalculationIcms of nfe item.
        /// </summary>
        public Nullable<double> BasisCalculationIcms { get; set; }
    
        /// <summary>
        /// Icms of nfe item.
        /// </summary>
        public Nullable<double> Icms { get; set; }
    
        /// <summary>
        /// IcmsRate of nfe item.
        /// </summary>
        public Nullable<double> IcmsRate { get; set; }
    
        /// <summary>
        /// IpiCst of nfe item.
        /// </summary>
        public string IpiCst { get; set; }
    
        /// <summary>
        /// IpiBasisCalculationIpi of nfe item.
        /// </summary>
        public Nullable<double> BasisCalculationIpi { get; set; }
    
        /// <summary>
        /// IpiRate of nfe item.
        /// </summary>
        public Nullable<double> IpiRate { get; set; }
    
        /// <summary>
        /// Ipi of nfe item.
        /// </summary>
        public Nullable<double> Ipi { get; set; }
    
        /// <summary>
        /// IcmsstBasisCalculation of nfe item.
        /// </summary>
        public Nullable<double> BasisCalculationIcmsSt { get; set; }
    
        /// <summary>
        /// IcmsstRate of nfe item.
        /// </summary>
        public Nullable<double> IcmsStRate { get; set; }
    
        /// <summary>
        /// Icmsst of nfe item.
        /// </summary>
        public Nullable<double> IcmsSt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductExportBRV1Dto"/> class.
        /// </summary>
        public ProductExportBRV1Dto()
        {
        }
    }
}
