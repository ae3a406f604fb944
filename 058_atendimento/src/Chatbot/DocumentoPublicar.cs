/*
 * Serializes a process code under the JSON name codigo_processo.
 */
using Newtonsoft.Json;

namespace atendimento.Chatbot
{
    public class DocumentoPublicar
    {
        [JsonProperty("codigo_processo")]
        public string codigoProcesso { get; set; }
    }
}
