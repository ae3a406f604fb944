namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    
    /// <summary>
    /// PayableInstallmentExportV1Dto
    /// </summary>
    public class PayableInstallmentExportV1Dto
    {
        /// <summary>
        /// Installment Payable Id. If id is null we try to find an existing payable installment based on installment number. 
        /// </summary>
        public System.Guid PayableId { get; set; }
    
        /// <summary>
        /// Installment Number. If installment number is not informed we get max installment number + 1. 
        /// </summary>
        public int InstallmentNumber { get; set; }
    
        /// <summary>
        /// Installment due date.
        /// </summary>
        public DateTime DueDate { get; set; }
    
        /// <summary>
        /// Installment amount
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayableInstallmentExportV1Dto"/> class.
        /// </summary>
        public PayableInstallmentExportV1Dto()
        {
        }
    }
}
