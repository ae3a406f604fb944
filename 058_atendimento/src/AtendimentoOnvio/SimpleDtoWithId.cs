/*
 * Carries an Id and a PathRegistry; both serialize as XML elements, with or without the attribute.
 */
using System.Xml.Serialization;

namespace atendimento.AtendimentoOnvio
{
    [XmlRoot]
    public class SimpleDtoWithId
    {
        [XmlElement]
        public string Id { get; set; }
        public string PathRegistry { get; set; }
    }
}
