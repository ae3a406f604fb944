/*
 * Holds one contract change as read by Json.NET: the two dates and the description as raw strings,
 * plus three nested objects for Vinculo, InfoRegimeTrab and InfoContrato. No dates are parsed
 * here, and nested objects whose keys are missing stay null.
 */
using Newtonsoft.Json;
using BririNix.eSocial.Import.Util;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class AltContratual
    {
        [Newtonsoft.Json.JsonProperty("dtAlteracao")]
        public string DtAlteracao { get; set; }

        [Newtonsoft.Json.JsonProperty("dtEf")]
        public string DtEf { get; set; }

        [Newtonsoft.Json.JsonProperty("dscAlt")]
        public string DscAlt { get; set; }

        [Newtonsoft.Json.JsonProperty("vinculo")]
        public Vinculo Vinculo { get; set; }

        [Newtonsoft.Json.JsonProperty("infoRegimeTrab")]
        public InfoRegimeTrab InfoRegimeTrab { get; set; }

        [Newtonsoft.Json.JsonProperty("infoContrato")]
        public InfoContrato InfoContrato { get; set; }
    }
}
