/*
 * Shape for XmlSerializer of an Amazon S3 error body: an Error root with Code, Message, Resource
 * and RequestId child elements, all read as plain strings.
 */
using System.Xml.Serialization;

namespace atendimento.Transmissao.AtendimentoSolbenor.API.Dto
{
    [XmlRoot(ElementName="Error")]
    public class S3AWSError
    {
        [XmlElement(ElementName="Code")]
        public string Code { get; set; }
        [XmlElement(ElementName="Message")]
        public string Message { get; set; }
        [XmlElement(ElementName="Resource")]
        public string Resource { get; set; }
        [XmlElement(ElementName="RequestId")]
        public string RequestId { get; set; }
    }
}
