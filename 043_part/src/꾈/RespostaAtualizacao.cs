using Newtonsoft.Json;

namespace 꾈
{
    /// <summary>
    /// The platform's answer to an update sent to it: the identifier it gave the record (read
    /// under "id", as its other answers, ResultadoEnvio, carry it).
    /// </summary>
    public class RespostaAtualizacao
    {
        [JsonProperty("id")]
        public string 꽜꼾 { get; set; }
    }
}
