namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    
    /// <summary>
    /// InventoryTransactionExportV1Dto
    /// </summary>
    public class InventoryTransactionExportV1Dto
    {
        /// <summary>
        /// The Solbenor Product id.
        /// </summary>
        public System.Guid Id { get; set; }
    
        /// <summary>
        /// The transaction type: 1-increases, 2-decreases, 3-adjust.
        /// </summary>
        public int TransactionType { get; set; }
    
        /// <summary>
        /// User defined product id.
        /// </summary>
        public string InternalCode { get; set; }
    
        /// <summary>
        /// The product name.
        /// </summary>
        public string Name { get; set; }
    
        /// <summary>
        /// The product measure unit.
        /// </summary>
        public string MeasureUnit { get; set; }
    
        /// <summary>
        /// The new product stock quantity.
        /// To set a product as having no stock, give a value of zero.
        /// To unregister the product stock control, give a value of -1.
        /// </summary>
        public decimal AdjustQuantity { get; set; }
    
        /// <summary>
        /// Current date.
        /// </summary>
        public DateTime EntryDate { get; set; }
    }
}
