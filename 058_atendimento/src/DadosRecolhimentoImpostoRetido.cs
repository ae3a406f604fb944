/*
 * XML-mapped response holding one showMessage string under the root IrfMessageVerifyResponse.
 */
using System.Xml.Serialization;

namespace atendimento
{
    [XmlRoot("IrfMessageVerifyResponse")]
    public class DadosRecolhimentoImpostoRetido
    {
        [XmlElement("showMessage")]
        public string showMessage { get; set; }
    }
}
