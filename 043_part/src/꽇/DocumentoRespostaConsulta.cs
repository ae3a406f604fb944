/*
 * Envelope that maps a RespostaConsulta to the JSON property named Data, not content.
 */
using Newtonsoft.Json;
using Resposta = 꽒.RespostaConsulta;

namespace 꽇
{
    public class DocumentoRespostaConsulta : DocumentoBase
    {
        [JsonProperty("Data")]
        public Resposta Dados { get => dados; set => dados = value; }

        private Resposta dados;
    }
}
