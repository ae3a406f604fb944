/*
 * Body that carries the document identifier to check for existence.
 */
using Newtonsoft.Json;


namespace atendimento.AtendimentoSolbenor.Dranenex.Api.Body
{
    public class DranenexExistsRequest
    {
        [JsonProperty("document_identifier")]
        public string isDocumentIdentifier { get; set; }
    }
}
