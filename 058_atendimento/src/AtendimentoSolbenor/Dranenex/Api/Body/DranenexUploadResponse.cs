/*
 * Reply to a file upload, carrying the document identifier returned for the uploaded file.
 */
using Newtonsoft.Json;

namespace atendimento.AtendimentoSolbenor.Dranenex.Api.Body
{
    public class DranenexUploadResponse
    {
        [JsonProperty("document_identifier")]
        public string isDocumentIdentifier { get; set; }


    }
}
