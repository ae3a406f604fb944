/*
 * Insert, Update and Delete numbered 1 to 3, each tagged with its uppercase name; 0 names no
 * member.
 */
using Newtonsoft.Json;

namespace atendimento.Transmissao.Threads.Folha.Rubricas.Enum
{
    public enum OperationTypeEnum
    {
        [JsonProperty("INSERT")]
        Insert = 1,
        [JsonProperty("UPDATE")]
        Update = 2,
        [JsonProperty("DELETE")]
        Delete = 3,
    }
}
