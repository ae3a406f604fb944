/*
 * A Json.NET model for one page of the paged response: the items, the continuation cursor, a
 * more-pages flag and an approximate pending count.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace 꾈
{
    /// <summary>
    /// Envelope da resposta paginada de lançamentos contábeis (itens, cursor e pendências).
    /// </summary>
    public class LancamentoContabilResposta
    {
        /// <summary>
        /// Starts empty, but an explicit "items": null sets it to null, so readers guard with ??.
        /// </summary>
        private List<LancamentoContabilItem> itens = new List<LancamentoContabilItem>();
        /// <summary>
        /// Followed only when TemMais is true.
        /// </summary>
        private string proximoCursor;
        /// <summary>
        /// False when the field is absent, which ends pagination in the route.
        /// </summary>
        private bool temMais;
        /// <summary>
        /// Null when absent; any value above zero marks pending work in the route.
        /// </summary>
        private int? pendentesAproximado;
        [JsonProperty("items")]
        public List<LancamentoContabilItem> Itens
        {
            get { return itens; }
            set { itens = value; }
        }
        [JsonProperty("nextCursor")]
        public string ProximoCursor
        {
            get { return proximoCursor; }
            set { proximoCursor = value; }
        }
        [JsonProperty("hasMore")]
        public bool TemMais
        {
            get { return temMais; }
            set { temMais = value; }
        }
        [JsonProperty("pendingCountApprox")]
        public int? PendentesAproximado
        {
            get { return pendentesAproximado; }
            set { pendentesAproximado = value; }
        }
    }
}
