using Newtonsoft.Json;
using System.Collections.Generic;

namespace 꽒
{
    /// <summary>
    /// Representa o consentimento.
    /// </summary>
    public class ConteudoMultiplosAssinantes
    {
        /// <summary>
        /// Valor do repositurário
        /// </summary>
        private List<ConteudoAssinatura> assinantes = new List<ConteudoAssinatura>();

        /// <summary>
        /// Assinantes a serem considerados
        /// </summary>
        [JsonProperty("subscribers")]
        public List<ConteudoAssinatura> Assinantes
        {
            // Starts as an empty list rather than null, so it serializes as [] unless a caller
            // sets null through the setter.
            get
            {
                return this.assinantes;
            }
            set
            {
                this.assinantes = value;
            }

        }
    }
}
