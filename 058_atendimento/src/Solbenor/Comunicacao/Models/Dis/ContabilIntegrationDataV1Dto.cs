/*
 * One integration data entry: its information type and date, plus the payload as an XmlDocument.
 * Unlike in categories, ParentId here is not nullable.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using System;
using System.Xml;

namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilIntegrationDataV1Dto
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public ContabilIntegrationInformationType InformationType { get; set; }
        public DateTime InformationDate { get; set; }
        public XmlDocument Information { get; set; }
    }
}
