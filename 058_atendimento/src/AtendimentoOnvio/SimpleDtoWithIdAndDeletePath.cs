/*
 * Extends SimpleDtoWithId with a delete path, an integer warning code defaulting to 0, and a core
 * id.
 */
using System;
using System.Xml.Serialization;

namespace atendimento.AtendimentoOnvio
{
    [XmlRoot]
    public class SimpleDtoWithIdAndDeletePath : SimpleDtoWithId
    {
        [XmlElement]
        public string DeletePath { get; set; }

        [XmlElement]
        public int WarningCode { get; set; }

        [XmlElement]
        public String CoreId { get; set; }
    }
}
