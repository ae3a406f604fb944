using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Corpo do evento.
    /// </summary>
    public class CorpoEvento
    {
        /// <summary>
        /// Identificador
        /// </summary>
        private string idEvento;

        /// <summary>
        /// Identificador
        /// </summary>
        [JsonProperty("EventId")]
        public string IdEvento
        {
            // Written as "EventId" with a capital E. On reading, Newtonsoft also matches other
            // casings.
            get
            {
                return this.idEvento;
            }
            set
            {
                this.idEvento = value;
            }
        }
    }
}
