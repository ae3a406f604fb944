using Newtonsoft.Json;

namespace Dominio.Modelo.DorleVex
{
    /// <summary>
    /// Flags for which electronic fiscal documents (NFe, NFCe, CTe) the customer has configured.
    /// With Newtonsoft's DefaultValueHandling.Ignore, a false flag is left out of the JSON.
    /// </summary>
    public class NFe
    {
        /// <summary>
        /// Does customer have NFe?
        /// </summary>
        [JsonProperty("configNFe")]
        public bool ConfigNFe { get; set; }

        /// <summary>
        /// Does customer has NFCe?
        /// </summary>
        [JsonProperty("configNFCe")]
        public bool ConfigNFCe { get; set; }

        /// <summary>
        /// Does customer has CTe?
        /// </summary>
        [JsonProperty("configCTe")]
        public bool ConfigCTe { get; set; }
    }
}
