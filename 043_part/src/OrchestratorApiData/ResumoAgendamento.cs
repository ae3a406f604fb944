using System.Collections.Generic;
using Newtonsoft.Json;

namespace OrchestratorApiData
{
    /// <summary>
    /// The summary of a schedule sync: one item per operation that failed (ResultadoAgendamento.Criar
    /// reports the first one).
    /// </summary>
    public class ResumoAgendamento
    {
        [JsonProperty("items")]
        public List<ItemResumoAgendamento> Items { get; set; } = new List<ItemResumoAgendamento>();
    }
}
