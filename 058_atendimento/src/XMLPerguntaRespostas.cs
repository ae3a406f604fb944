/*
 * Describes a question/answer list for XmlSerializer. XMLPerguntaResposta maps each child element
 * of a perguntaResposta element to a string property, and XMLPerguntaRespostas is the
 * perguntaRespostas root that holds them. Every value, dates and flags included, stays a string,
 * so conversion is left to the code that reads it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "perguntaResposta")]
public class XMLPerguntaResposta
{
    /// <summary>
    /// An element absent from the XML leaves its property null.
    /// </summary>
    [XmlElement(ElementName = "id")]
    public string Id { get; set; }
    [XmlElement(ElementName = "idFisco")]
    public string IdFisco { get; set; }
    [XmlElement(ElementName = "idAssunto")]
    public string IdAssunto { get; set; }
    [XmlElement(ElementName = "pergunta")]
    public string Pergunta { get; set; }
    [XmlElement(ElementName = "resposta")]
    public string Resposta { get; set; }
    [XmlElement(ElementName = "dataHora")]
    public string DataHora { get; set; }
    [XmlElement(ElementName = "replica")]
    public string Replica { get; set; }
    [XmlElement(ElementName = "tipoAtendimento")]
    public string TipoAtendimento { get; set; }
    [XmlElement(ElementName = "dataAlteracao")]
    public string DataAlteracao { get; set; }
    [XmlElement(ElementName = "status")]
    public string Status { get; set; }
    [XmlElement(ElementName = "dataVigenciaAte")]
    public string DataVigenciaAte { get; set; }
    [XmlElement(ElementName = "dataHoraInsercao")]
    public string DataHoraInsercao { get; set; }
    [XmlElement(ElementName = "dataHoraAtualizacao")]
    public string DataHoraAtualizacao { get; set; }
    [XmlElement(ElementName = "excluido")]
    public string Excluido { get; set; }
    [XmlElement(ElementName = "maiorDataHoraVersao")]
    public string MaiorDataHoraVersao { get; set; }
}

[XmlRoot(ElementName = "perguntaRespostas")]
public class XMLPerguntaRespostas
{
    /// <summary>
    /// XmlElement on a list makes the items repeat directly under the root, with no wrapping
    /// element.
    /// </summary>
    [XmlElement(ElementName = "perguntaResposta")]
    public List<XMLPerguntaResposta> PerguntaResposta { get; set; }
}
