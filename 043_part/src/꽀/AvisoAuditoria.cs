using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>A warning the audit service returned for an uploaded file.</summary>
    public class AvisoAuditoria
    {
        [JsonProperty("message")]
        public string Mensagem;
    }
}
