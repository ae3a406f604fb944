/*
 * Notification record with id, date, category text, typed kind and description. It is tied to an
 * office code and a company code, which stay zero when unset.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using System;

namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilNotificationV1Dto
    {
        public Guid Id { get; set; }
        public DateTime Date { get; set; }
        public String Category { get; set; }
        public ContabilNotificationType NotificationType { get; set; }
        public String Description { get; set; }
        public int OfficeCode { get; set; }
        public int CompanyCode { get; set; }
    }
}
