namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// PayablePurchaseExportV1Dto
    /// </summary>
    public class PayablePurchaseExportV1Dto : PayableExportV1Dto
    {
        /// <summary>
        /// AccessKey
        /// Key of eletronic nfe's
        /// </summary>
        public string AccessKey { get; set; }

        /// <summary>
        /// FiscalDocumentSeries
        /// Nfe Series (optional)
        /// </summary>
        public Nullable<int> FiscalDocumentSeries { get; set; }

        /// <summary>
        /// ShipmentModel
        /// Nfe ShipmentModel (optional)
        /// </summary>
        public Nullable<int> ShipmentModel { get; set; }

        /// <summary>
        /// Products
        /// </summary>
        public IList<ProductExportBRV1Dto> Products { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayablePurchaseExportV1Dto"/> class.
        /// </summary>
        public PayablePurchaseExportV1Dto()
        {
        }
    }
}
