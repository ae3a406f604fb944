/*
 * Maps an areas XML document to a list of area entries for XmlSerializer, and each entry keeps
 * every child value, timestamps and excluido included, as an unparsed string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "area")]
public class XMLArea {
    [XmlElement(ElementName = "id")]
    public string Id { get; set; }
    [XmlElement(ElementName = "idFisco")]
    public string IdFisco { get; set; }
    [XmlElement(ElementName = "descricao")]
    public string Descricao { get; set; }
    [XmlElement(ElementName = "dataHoraInsercao")]
    public string DataHoraInsercao { get; set; }
    [XmlElement(ElementName = "dataHoraAtualizacao")]
    public string DataHoraAtualizacao { get; set; }
    [XmlElement(ElementName = "maiorDataHoraVersao")]
    public string MaiorDataHoraVersao { get; set; }
    [XmlElement(ElementName = "excluido")]
    public string Excluido { get; set; }
}

[XmlRoot(ElementName = "areas")]
public class XMLAreas {
    /// <summary>
    /// Each area child of areas becomes one list item directly, because XmlElement on a list means
    /// no wrapping element.
    /// </summary>
    [XmlElement(ElementName = "area")]
    public List<XMLArea> Area { get; set; }
}
