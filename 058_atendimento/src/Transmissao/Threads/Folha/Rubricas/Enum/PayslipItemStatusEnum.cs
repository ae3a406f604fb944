/*
 * Payslip item states from Pending at 0 to Cancelled at 3, each tagged with its uppercase name,
 * such as PROCESSED for 1.
 */
using Newtonsoft.Json;

namespace atendimento.Transmissao.Threads.Folha.Rubricas.Enum
{
    public enum PayslipItemStatusEnum
    {
        [JsonProperty("PENDING")]
        Pending = 0,

        [JsonProperty("PROCESSED")]
        Processed = 1,

        [JsonProperty("ERROR")]
        Error = 2,

        [JsonProperty("CANCELLED")]
        Cancelled = 3
    }
}
