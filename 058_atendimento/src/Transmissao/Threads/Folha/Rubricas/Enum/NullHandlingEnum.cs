/*
 * Null ordering options, Native at 0, each tagged with an uppercase name such as NULLS_FIRST.
 */
using Newtonsoft.Json;

namespace atendimento.Transmissao.Threads.Folha.Rubricas.Enum
{
    public enum NullHandlingEnum
    {
        [JsonProperty("NATIVE")]
        Native,
        [JsonProperty("NULLS_FIRST")]
        NullsFirst,
        [JsonProperty("NULLS_LAST")]
        NullsLast,
    }
}
