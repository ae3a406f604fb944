using BririNix.eSocial.Import.Enums;

namespace BririNix.eSocial.Import.Xml
{
    /// <summary>
    /// Opt-in serialization: only members marked JsonProperty are written, so the raw XML text is
    /// left out of the JSON.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal sealed class EventoEsocialEntity
    {
        public string XmlStr { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public TypeEvent Evento { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public System.DateTime DataEvento { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public VersaoEsocial Versao { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Entities.ESocialRoot EsocialRoot { get; set; }

        /// <summary>
        /// The root starts as an empty object so later steps can fill it in without a null check on
        /// the root itself.
        /// </summary>
        public EventoEsocialEntity(string xmlStr)
        {
            EsocialRoot = new Entities.ESocialRoot();
            XmlStr = xmlStr;
        }
    }
}
