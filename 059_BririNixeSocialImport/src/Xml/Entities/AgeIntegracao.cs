/*
 * Plain data holder whose string properties Json.NET fills from the matching lowercase JSON keys,
 * such as "cnpjAgntInteg" or "codMunic". Every value, including the numeric-looking codes, is kept
 * as the raw string text. Nothing here parses or validates the values, and a key absent from the
 * JSON leaves its property null.
 */
using Newtonsoft.Json;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class AgeIntegracao
    {
        [Newtonsoft.Json.JsonProperty("cnpjAgntInteg")]
        public string CnpjAgntInteg { get; set; }

        [Newtonsoft.Json.JsonProperty("nmRazao")]
        public string NmRazao { get; set; }

        [Newtonsoft.Json.JsonProperty("dscLograd")]
        public string DscLograd { get; set; }

        [Newtonsoft.Json.JsonProperty("nrLograd")]
        public string NrLograd { get; set; }

        [Newtonsoft.Json.JsonProperty("bairro")]
        public string Bairro { get; set; }

        [Newtonsoft.Json.JsonProperty("cep")]
        public string Cep { get; set; }

        [Newtonsoft.Json.JsonProperty("codMunic")]
        public string CodMunic { get; set; }

        [Newtonsoft.Json.JsonProperty("uf")]
        public string Uf { get; set; }
    }
}
