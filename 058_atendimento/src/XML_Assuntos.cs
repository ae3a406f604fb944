/*
 * Maps an assuntoes XML document to a list of assunto entries, each carrying an idArea value and
 * keeping every child value as an unparsed string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "assunto")]
public class XMLAssunto {
    [XmlElement(ElementName = "id")]
    public string Id { get; set; }
    [XmlElement(ElementName = "idFisco")]
    public string IdFisco { get; set; }
    [XmlElement(ElementName = "idArea")]
    public string IdArea { get; set; }
    [XmlElement(ElementName = "descricao")]
    public string Descricao { get; set; }
    [XmlElement(ElementName = "dataCriacao")]
    public string DataCriacao { get; set; }
    [XmlElement(ElementName = "dataHoraInsercao")]
    public string DataHoraInsercao { get; set; }
    [XmlElement(ElementName = "dataHoraAtualizacao")]
    public string DataHoraAtualizacao { get; set; }
    [XmlElement(ElementName = "maiorDataHoraVersao")]
    public string MaiorDataHoraVersao { get; set; }
    [XmlElement(ElementName = "excluido")]
    public string Excluido { get; set; }
}

/// <summary>
/// The root element name is assuntoes, so XML rooted at assuntos will not deserialize into this
/// type.
/// </summary>
[XmlRoot(ElementName = "assuntoes")]
public class XMLAssuntos {
    /// <summary>
    /// Each assunto child becomes one list item directly, without a wrapping element.
    /// </summary>
    [XmlElement(ElementName = "assunto")]
    public List<XMLAssunto> Assunto { get; set; }
}
