using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    /// <summary>
    /// Non-employee worker key: CPF, NIS (2.x layouts) or matricula, and category code.
    /// </summary>
    internal class IdeTrabSemVinculo
    {
        [JsonProperty("cpfTrab")]
        public string CpfTrab { get; set; }
        [JsonProperty("nisTrab")]
        public string NisTrab { get; set; }
        [JsonProperty("matricula")]
        public string Matricula { get; set; }
        [JsonProperty("codCateg")]
        public string CodCateg { get; set; }
    }
}
