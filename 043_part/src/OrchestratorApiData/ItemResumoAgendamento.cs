using System;
using Newtonsoft.Json;

namespace OrchestratorApiData
{
    /// <summary>
    /// One operation of a schedule sync summary: which operation, its message and the schedule it
    /// was about.
    /// </summary>
    public class ItemResumoAgendamento
    {
        [JsonProperty("id_operacao")]
        public string IDOperacao { get; set; }

        [JsonProperty("mensagem")]
        public string Mensagem { get; set; }

        [JsonProperty("id_agendamento")]
        public Guid? IDAgendamento { get; set; }
    }
}
