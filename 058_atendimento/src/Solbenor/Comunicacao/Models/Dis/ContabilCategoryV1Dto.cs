/*
 * Category record. ParentId is nullable, so a category can have no parent, while Id is always set.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using System;

namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilCategoryV1Dto
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public ContabilCategoryType CategoryType { get; set; }
        public string Description { get; set; }
    }
}
