/*
 * Reply flag that reports whether the queried document identifier exists.
 */
using Newtonsoft.Json;


namespace atendimento.AtendimentoSolbenor.Dranenex.Api.Body
{
    public class DranenexExistsResponse
    {
        [JsonProperty("document_exists")]
        public bool ibDocumentExists { get; set; }
    }
}
