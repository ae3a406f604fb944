/*
 * Maps the deletePath and id of a succeeded operation payload. Id is a Guid, so a non-Guid id
 * fails deserialization.
 */
using System;
using atendimento.AtendimentoOnvio.Dto;
using Newtonsoft.Json;

namespace atendimento.AtendimentoOnvio.Dto.Operations
{
    public class SucceededPayloadDto
    {
        [JsonProperty("deletePath")]
        public string DeletePath { get; set; }

        [JsonProperty("id")]
        public Guid Id { get; set; }
        public SucceededPayloadDto()
        {
        }
    }

    
}
