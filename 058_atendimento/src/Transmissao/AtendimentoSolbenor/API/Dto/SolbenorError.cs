/*
 * Shapes for XmlSerializer of an error reply: errorresponse wraps one error element. Its code must
 * parse as an int for deserialization to succeed, and its message is plain text.
 */
using System.Xml.Serialization;

namespace atendimento.Transmissao.AtendimentoSolbenor.API.Dto
{
    [XmlRoot(ElementName = "error")]
    public class SolbenorError
    {
        [XmlElement(ElementName = "code")]
        public int Code { get; set; }
        [XmlElement(ElementName = "message")]
        public string Message { get; set; }
    }

    [XmlRoot(ElementName = "errorresponse")]
    public class SolbenorErrorResponse
    {
        [XmlElement(ElementName = "error")]
        public SolbenorError Error { get; set; }
    }
}
