using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>A warning the audit service returned for an uploaded file.</summary>
    public class 꽥
    {
        [JsonProperty("message")]
        public string 꼾꽘;
    }
}
