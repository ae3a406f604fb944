/*
 * Holds one link as a type and href pair, serialized as XML elements.
 */
using System.Xml.Serialization;

namespace atendimento.AtendimentoOnvio
{
    [XmlRoot]
    public class EndPointHATEOS
    {
        [XmlElement]
        public string type { get; set; }
        [XmlElement]
        public string href { get; set; }
    }
}
