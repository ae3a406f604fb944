using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    /// <summary>
    /// Non-employee worker key: CPF plus matricula and category code.
    /// </summary>
    internal class IdeTrabSemVinculo
    {
        [JsonProperty("cpfTrab")]
        public string CpfTrab { get; set; }
        [JsonProperty("matricula")]
        public string Matricula { get; set; }
        [JsonProperty("codCateg")]
        public string CodCateg { get; set; }
    }
}
