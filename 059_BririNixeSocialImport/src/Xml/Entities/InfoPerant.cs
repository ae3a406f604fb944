/*
 * Holds the ideADC entries as a list, whether the key carries one object or several.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoPerant
    {
        [JsonProperty("ideADC"), JsonConverter(typeof(EsocialConverter<IdeAdc>))]
        public List<IdeAdc> IdeADC { get; set; }
    }
}
