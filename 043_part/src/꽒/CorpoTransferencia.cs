using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Corpo da transferência.
    /// </summary>
    public class CorpoTransferencia
    {
        /// <summary>
        /// Repositório
        /// </summary>
        private string numeroTransferencia;

        /// <summary>
        /// Número da transferência.
        /// </summary>
        [JsonProperty("transfer_number")]
        public string NumeroTransferencia
        {
            // Kept as a string, so leading zeros and non-digit characters in "transfer_number"
            // survive a round trip.
            get
            {
                return this.numeroTransferencia;
            }
            set
            {
                this.numeroTransferencia = value;
            }
        }
    }
}
