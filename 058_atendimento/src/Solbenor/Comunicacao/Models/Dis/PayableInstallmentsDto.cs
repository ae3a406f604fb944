namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System.Collections.Generic;
    
    /// <summary>
    /// PayableInstallmentsDto
    /// </summary>
    public class PayableInstallmentsDto
    {
        /// <summary>
        /// Installment
        /// list of payable installments. each installmentContaining installment number, due date, and amount
        /// </summary>
        public IList<PayableInstallmentExportV1Dto> Installment { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayableInstallmentsDto"/> class.
        /// </summary>
        public PayableInstallmentsDto()
        {
        }
    }
}
