/*
 * Maps a versaoTabelas XML element to an object holding its id and the dataHoraAreas,
 * dataHoraAssuntos, dataHoraPerguntas and dataHoraSolucoes values.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "versaoTabelas")]
public class XMLVersaoTabelas {
    [XmlElement(ElementName = "id")]
    public string Id { get; set; }
    /// <summary>
    /// Timestamps stay strings, so deserializing does no date parsing.
    /// </summary>
    [XmlElement(ElementName = "dataHoraAreas")]
    public string DataHoraAreas { get; set; }
    [XmlElement(ElementName = "dataHoraAssuntos")]
    public string DataHoraAssuntos { get; set; }
    [XmlElement(ElementName = "dataHoraPerguntas")]
    public string DataHoraPerguntas { get; set; }
    [XmlElement(ElementName = "dataHoraSolucoes")]
    public string DataHoraSolucoes { get; set; }
}
