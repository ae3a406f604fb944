/*
 * Groups two optional blocks; each stays null when its key is absent.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoRegimeTrab
    {
        [JsonProperty("infoCeletista")]
        public InfoCeletista InfoCeletista { get; set; }
        /// <summary>
        /// The key is all lower case, and Json.NET's case-insensitive fallback on reading also
        /// binds infoEstatutario.
        /// </summary>
        [JsonProperty("infoestatutario")]
        public InfoEstatutario InfoEstatutario { get; set; }
    }
}
