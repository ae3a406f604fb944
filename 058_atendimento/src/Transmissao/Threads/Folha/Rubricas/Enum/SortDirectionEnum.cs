/*
 * Sort directions, Ascending at 0, tagged ASC and DESC.
 */
using Newtonsoft.Json;

namespace atendimento.Transmissao.Threads.Folha.Rubricas.Enum
{
    public enum SortDirectionEnum
    {
        [JsonProperty("ASC")]
        Ascending,
        [JsonProperty("DESC")]
        Descending,
    }
}
