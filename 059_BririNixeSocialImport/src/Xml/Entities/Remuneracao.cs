/*
 * Maps vrSalFx, undSalFixo and dscSalVar as strings. vrSalFx is not read as a number, so any
 * arithmetic on it must parse it first.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Remuneracao
    {
        [JsonProperty("vrSalFx")]
        public string VrSalFx { get; set; }
        [JsonProperty("undSalFixo")]
        public string UndSalFixo { get; set; }
        [JsonProperty("dscSalVar")]
        public string DscSalVar { get; set; }
    }
}
