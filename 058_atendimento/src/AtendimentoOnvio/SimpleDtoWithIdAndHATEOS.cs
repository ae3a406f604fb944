/*
 * Adds a link list read from the JSON key links; in XML, each link is a repeated HATEOS element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace atendimento.AtendimentoOnvio
{
    [XmlRoot]
    public class SimpleDtoWithIdAndHATEOS : SimpleDtoWithId
    {
        [JsonProperty(PropertyName = "links")]
        [XmlElement]
        public List<EndPointHATEOS> HATEOS { get; set; }


    }
}
