using Newtonsoft.Json;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (꽹.cs ProcessarRespostaSucesso, the benefits message send): the
    /// success answer of the send, {"status", "result": {"messageId"}}, the shape of the other
    /// answers of the same API (newStructerFiles.cs ErrorResponse); the caller reads the message
    /// id (꽾꽆.꽾꽏).
    /// </summary>
    public class RespostaEnvioMensagemBeneficio
    {
        [JsonProperty("status")]
        public int 꽾꽃 { get; set; }

        [JsonProperty("result")]
        public RespostaEnvioMensagemBeneficio.Resultado 꽾꽆 { get; set; }

        /// <summary>The result of a message send.</summary>
        public class Resultado
        {
            [JsonProperty("messageId")]
            public string 꽾꽏 { get; set; }
        }
    }
}
