/*
 * Describes the XML that requisicaoSolucoes deserializes. XMLPerguntaSolucoess is the
 * perguntaSolucoess root, and each repeated perguntaSolucoes child becomes an XMLPerguntaSolucoes
 * whose string properties atualizaSolucoes writes into like-named columns. An absent element
 * leaves its property null, which is stored as SQL null, except Id and Ativo, whose absence makes
 * that record's write throw.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// This XmlRoot applies only when an item is deserialized on its own; inside XMLPerguntaSolucoess
/// the XmlElement name on the list sets the element name.
/// </summary>
[XmlRoot(ElementName = "perguntaSolucoes")]
public class XMLPerguntaSolucoes
{
    /// <summary>
    /// Written through valorSQLId, so it must be hex digits with optional hyphens.
    /// </summary>
    [XmlElement(ElementName = "id")]
    public string Id { get; set; }
    [XmlElement(ElementName = "codigo")]
    public string Codigo { get; set; }
    [XmlElement(ElementName = "sistema")]
    public string Sistema { get; set; }
    [XmlElement(ElementName = "modulo")]
    public string Modulo { get; set; }
    [XmlElement(ElementName = "classificacao")]
    public string Classificacao { get; set; }
    [XmlElement(ElementName = "proximaRevisao")]
    public string ProximaRevisao { get; set; }
    [XmlElement(ElementName = "validoDe")]
    public string ValidoDe { get; set; }
    [XmlElement(ElementName = "validoAte")]
    public string ValidoAte { get; set; }
    [XmlElement(ElementName = "pergunta")]
    public string Pergunta { get; set; }
    [XmlElement(ElementName = "titulo")]
    public string Titulo { get; set; }
    [XmlElement(ElementName = "tipo")]
    public string Tipo { get; set; }
    [XmlElement(ElementName = "tags")]
    public string Tags { get; set; }
    [XmlElement(ElementName = "quantidadeAcessos")]
    public string QuantidadeAcessos { get; set; }
    [XmlElement(ElementName = "quantidadeTotalAcessos")]
    public string QuantidadeTotalAcessos { get; set; }
    [XmlElement(ElementName = "idsTelasContabil")]
    public string IdsTelasContabil { get; set; }
    [XmlElement(ElementName = "ultimaAtualizacao")]
    public string UltimaAtualizacao { get; set; }
    /// <summary>
    /// Validated as a number on every write; rows stored with 0 are the ones
    /// deletaRegistrosExcluidos removes.
    /// </summary>
    [XmlElement(ElementName = "ativo")]
    public string Ativo { get; set; }
}

[XmlRoot(ElementName = "perguntaSolucoess")]
public class XMLPerguntaSolucoess
{
    /// <summary>
    /// Items repeat directly under the root, with no wrapping element.
    /// </summary>
    [XmlElement(ElementName = "perguntaSolucoes")]
    public List<XMLPerguntaSolucoes> PerguntaSolucoes { get; set; }

}
