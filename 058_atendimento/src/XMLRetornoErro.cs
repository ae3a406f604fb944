/*
 * Maps the retornoErro body of a failed request to codigo and mensagem; only Mensagem gets logged.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "retornoErro")]
public class XMLRetornoErro
{
    [XmlElement(ElementName = "codigo")]
    public string Codigo { get; set; }
    [XmlElement(ElementName = "mensagem")]
    public string Mensagem { get; set; }
}
