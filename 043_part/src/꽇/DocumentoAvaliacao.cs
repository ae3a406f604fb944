/*
 * Extends DocumentoBase with an assessment payload, mapped to the JSON field Data.
 */
using 꼨;

namespace 꽇
{
    public class DocumentoAvaliacao : DocumentoBase
    {
        [Newtonsoft.Json.JsonProperty("Data")]
        public AssessmentPayload 꼳꾊 { get; set; }
    }
}
