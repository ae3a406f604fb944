/*
 * Wraps a single string token, serialized under the JSON name LongToken.
 */
using Newtonsoft.Json;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class ExportarExecucaoDTO
    {
        private string longToken;
        [JsonProperty("LongToken")]
        public string LongToken { get => this.longToken; set => this.longToken = value; }
    }
}
