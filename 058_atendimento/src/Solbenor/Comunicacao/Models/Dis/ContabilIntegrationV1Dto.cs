/*
 * Integration batch with one InformationDate and a list of data entries. Data stays null unless it
 * is assigned.
 */
using System;
using System.Collections.Generic;

namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilIntegrationV1Dto
    {
        public DateTime InformationDate { get; set; }
        public IList<ContabilIntegrationDataV1Dto> Data { get; set; }
    }
}
