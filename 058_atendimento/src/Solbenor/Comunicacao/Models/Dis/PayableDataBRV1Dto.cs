namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    using System;
    
    /// <summary>
    /// PayableDataBRV1Dto
    /// </summary>
    public class PayableDataBRV1Dto
    {
        /// <summary>
        /// Availability Date. Used by Samba in payable export
        /// </summary>
        public DateTime? AvailableAt { get; set; }
    
        /// <summary>
        /// Document reference. Used by Samba in payable export
        /// </summary>
        public virtual string DocumentContainerId { get;set; }
    
        /// <summary>
        /// Document reference. Used by Samba in payable export
        /// </summary>
        public virtual string DocumentId { get;set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayableDataBRV1Dto"/> class.
        /// </summary>
        public PayableDataBRV1Dto()
        {
        }
    }
}
