using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>An error the audit service returned for an uploaded file.</summary>
    public class ErroAuditoria
    {
        [JsonProperty("message")]
        public string Mensagem;
    }
}
