/*
 * Maps a tokenCriptografado element's id and dataHoraCriacao children to string properties for
 * XmlSerializer.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "tokenCriptografado")]
public class XMLTokenAutenticado {
    [XmlElement(ElementName = "id")]
    public string Id { get; set; }
    [XmlElement(ElementName = "dataHoraCriacao")]
    public string DataHoraCriacao { get; set; }
}
