/*
 * Financial account record holding only a Guid identifier and a description.
 */
using System;

namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilFinancialAccountV1Dto
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
    }
}
