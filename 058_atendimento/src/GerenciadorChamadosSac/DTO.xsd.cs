/*
 * Maps XML documents to plain classes for System.Xml.Serialization.XmlSerializer. There are four
 * item types (areas, subjects, question-answer pairs and question-solution entries), a list
 * wrapper for each, and an error body with a code and a message. Each wrapper's XmlRoot names the
 * document element. Its list property, marked XmlElement, takes the repeated child elements
 * directly under that root, with no extra wrapping element. Every value, including ids, dates,
 * counts and flags, is held as a string, so deserializing parses nothing and checks nothing.
 * Element names match case-sensitively and in no namespace.
 */
namespace GerenciadorChamadosSac
{
    /// <summary>
    /// XmlRoot applies only when an AssuntoDto is itself the document element. Inside a
    /// ListaAssuntos, the item element name comes from the XmlElement on ListaAssuntos.Assuntos,
    /// which is also assunto, so a standalone item and a list entry read the same element.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "assunto")]
    public class AssuntoDto
    {

        /// <summary>
        /// Ids are kept as text, so a value such as 007 survives a round trip as 007 instead of
        /// becoming the number 7. A non-numeric id is accepted without error.
        /// </summary>
        private string idField;

        private string idFiscoField;

        private string idAreaField;

        private string descricaoField;

        /// <summary>
        /// Date and timestamp fields hold the XML text exactly as read. An element that is present
        /// but empty gives an empty string, while an absent element leaves the field null, so
        /// readers have to handle both.
        /// </summary>
        private string dataCriacaoField;

        private string dataHoraInsercaoField;

        private string dataHoraAtualizacaoField;

        private string maiorDataHoraVersaoField;

        /// <summary>
        /// Excluido is a string rather than a bool, so text such as true, 1 or anything else is
        /// accepted as it stands; interpreting it is left to the code that reads it.
        /// </summary>
        private string excluidoField;

        /// <summary>
        /// XmlSerializer writes these elements in declaration order, so reordering the properties
        /// changes the element order of any XML produced from these objects.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "id")]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "idFisco")]
        public string IdFisco
        {
            get { return this.idFiscoField; }
            set { this.idFiscoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "idArea")]
        public string IdArea
        {
            get { return this.idAreaField; }
            set { this.idAreaField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "descricao")]
        public string Descricao
        {
            get { return this.descricaoField; }
            set { this.descricaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataCriacao")]
        public string DataCriacao
        {
            get { return this.dataCriacaoField; }
            set { this.dataCriacaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraInsercao")]
        public string DataHoraInsercao
        {
            get { return this.dataHoraInsercaoField; }
            set { this.dataHoraInsercaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraAtualizacao")]
        public string DataHoraAtualizacao
        {
            get { return this.dataHoraAtualizacaoField; }
            set { this.dataHoraAtualizacaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "maiorDataHoraVersao")]
        public string MaiorDataHoraVersao
        {
            get { return this.maiorDataHoraVersaoField; }
            set { this.maiorDataHoraVersaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "excluido")]
        public string Excluido
        {
            get { return this.excluidoField; }
            set { this.excluidoField = value; }
        }
    }

    /// <summary>
    /// The root element must be exactly assuntoes, case included and in no namespace. A document
    /// with any other root makes XmlSerializer throw InvalidOperationException instead of returning
    /// an empty list.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "assuntoes")]
    public class ListaAssuntos
    {

        /// <summary>
        /// For the input
        /// &lt;assuntoes&gt;&lt;assunto&gt;&lt;id&gt;3&lt;/id&gt;&lt;/assunto&gt;&lt;assunto&gt;&lt;id&gt;4&lt;/id&gt;&lt;/assunto&gt;&lt;/assuntoes&gt;,
        /// this list ends with two AssuntoDto entries in document order, whose Id values are the
        /// strings 3 and 4.
        /// </summary>
        private System.Collections.Generic.List<AssuntoDto> assuntosField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "assunto")]
        public System.Collections.Generic.List<AssuntoDto> Assuntos
        {
            get { return this.assuntosField; }
            set { this.assuntosField = value; }
        }
    }

    /// <summary>
    /// AreaDto has the same id, idFisco, descricao, timestamp and excluido elements as AssuntoDto,
    /// but no idArea or dataCriacao. Extra elements such as idArea inside an area element are
    /// skipped as unknown rather than raising an error.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "area")]
    public class AreaDto
    {

        private string idField;

        private string idFiscoField;

        private string descricaoField;

        private string dataHoraInsercaoField;

        private string dataHoraAtualizacaoField;

        /// <summary>
        /// MaiorDataHoraVersao is text like the other timestamps. Comparing two of these values as
        /// strings follows time order only when both use the same fixed-width format, so parse them
        /// before relying on order.
        /// </summary>
        private string maiorDataHoraVersaoField;

        private string excluidoField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "id")]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "idFisco")]
        public string IdFisco
        {
            get { return this.idFiscoField; }
            set { this.idFiscoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "descricao")]
        public string Descricao
        {
            get { return this.descricaoField; }
            set { this.descricaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraInsercao")]
        public string DataHoraInsercao
        {
            get { return this.dataHoraInsercaoField; }
            set { this.dataHoraInsercaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraAtualizacao")]
        public string DataHoraAtualizacao
        {
            get { return this.dataHoraAtualizacaoField; }
            set { this.dataHoraAtualizacaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "maiorDataHoraVersao")]
        public string MaiorDataHoraVersao
        {
            get { return this.maiorDataHoraVersaoField; }
            set { this.maiorDataHoraVersaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "excluido")]
        public string Excluido
        {
            get { return this.excluidoField; }
            set { this.excluidoField = value; }
        }
    }

    /// <summary>
    /// ListaAreas reads areas/area the same way ListaAssuntos reads assuntoes/assunto: each area
    /// child becomes one AreaDto, in document order.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "areas")]
    public class ListaAreas
    {

        private System.Collections.Generic.List<AreaDto> areasField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "area")]
        public System.Collections.Generic.List<AreaDto> Areas
        {
            get { return this.areasField; }
            set { this.areasField = value; }
        }
    }

    /// <summary>
    /// IdAssunto is a plain string, so nothing in these types ties a PerguntaResposta to any
    /// AssuntoDto.Id; matching them up is left to the reader.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "perguntaResposta")]
    public class PerguntaResposta
    {

        private string idField;

        private string idFiscoField;

        private string idAssuntoField;

        private string perguntaField;

        /// <summary>
        /// Pergunta and Resposta are element text. Characters such as &lt; or &amp; arrive already
        /// unescaped after deserialization and are escaped again when serialized.
        /// </summary>
        private string respostaField;

        private string dataHoraField;

        private string replicaField;

        private string tipoAtendimentoField;

        private string dataAlteracaoField;

        /// <summary>
        /// Status, TipoAtendimento and Replica are free text; this type enforces no set of allowed
        /// values.
        /// </summary>
        private string statusField;

        /// <summary>
        /// DataVigenciaAte, like the other dates, is not parsed here, so a malformed value only
        /// shows up where some caller converts it.
        /// </summary>
        private string dataVigenciaAteField;

        private string dataHoraInsercaoField;

        private string dataHoraAtualizacaoField;

        /// <summary>
        /// Here excluido comes before maiorDataHoraVersao, the reverse of the order in AssuntoDto
        /// and AreaDto, so objects of this type write those two elements in this order.
        /// </summary>
        private string excluidoField;

        private string maiorDataHoraVersaoField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "id")]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "idFisco")]
        public string IdFisco
        {
            get { return this.idFiscoField; }
            set { this.idFiscoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "idAssunto")]
        public string IdAssunto
        {
            get { return this.idAssuntoField; }
            set { this.idAssuntoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "pergunta")]
        public string Pergunta
        {
            get { return this.perguntaField; }
            set { this.perguntaField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "resposta")]
        public string Resposta
        {
            get { return this.respostaField; }
            set { this.respostaField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHora")]
        public string DataHora
        {
            get { return this.dataHoraField; }
            set { this.dataHoraField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "replica")]
        public string Replica
        {
            get { return this.replicaField; }
            set { this.replicaField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "tipoAtendimento")]
        public string TipoAtendimento
        {
            get { return this.tipoAtendimentoField; }
            set { this.tipoAtendimentoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataAlteracao")]
        public string DataAlteracao
        {
            get { return this.dataAlteracaoField; }
            set { this.dataAlteracaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "status")]
        public string Status
        {
            get { return this.statusField; }
            set { this.statusField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataVigenciaAte")]
        public string DataVigenciaAte
        {
            get { return this.dataVigenciaAteField; }
            set { this.dataVigenciaAteField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraInsercao")]
        public string DataHoraInsercao
        {
            get { return this.dataHoraInsercaoField; }
            set { this.dataHoraInsercaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraAtualizacao")]
        public string DataHoraAtualizacao
        {
            get { return this.dataHoraAtualizacaoField; }
            set { this.dataHoraAtualizacaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "excluido")]
        public string Excluido
        {
            get { return this.excluidoField; }
            set { this.excluidoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "maiorDataHoraVersao")]
        public string MaiorDataHoraVersao
        {
            get { return this.maiorDataHoraVersaoField; }
            set { this.maiorDataHoraVersaoField = value; }
        }
    }

    /// <summary>
    /// The root perguntaRespostas holds repeated perguntaResposta children, each of which is read
    /// into one PerguntaResposta.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "perguntaRespostas")]
    public class ListaPerguntasRespostas
    {

        private System.Collections.Generic.List<PerguntaResposta> perguntasRespostasField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "perguntaResposta")]
        public System.Collections.Generic.List<PerguntaResposta> PerguntasRespostas
        {
            get { return this.perguntasRespostasField; }
            set { this.perguntasRespostasField = value; }
        }
    }

    /// <summary>
    /// RetornoErro has its own root, retornoErro, so an XmlSerializer built for one of the list
    /// types throws on such a document. A caller has to pick the type that matches the root
    /// element, for example by testing with XmlSerializer.CanDeserialize before reading.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "retornoErro")]
    public class RetornoErro
    {

        private string codigoField;

        private string mensagemField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "codigo")]
        public string Codigo
        {
            get { return this.codigoField; }
            set { this.codigoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "mensagem")]
        public string Mensagem
        {
            get { return mensagemField; }
            set { mensagemField = value; }
        }
    }

    /// <summary>
    /// As a standalone document, a PerguntaSolucao uses the root perguntaSolucoes. Inside
    /// ListaPerguntasSolucoes the item element is also perguntaSolucoes, taken from the XmlElement
    /// on the list property, so both paths read the same element name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "perguntaSolucoes")]
    public class PerguntaSolucao
    {

        private string idField;

        private string codigoField;

        private string sistemaField;

        private string moduloField;

        private string classificacaoField;

        private string proximaRevisaoField;

        private string validoDeField;

        private string validoAteField;

        private string perguntaField;

        private string tituloField;

        private string tipoField;

        /// <summary>
        /// Tags and IdsTelasContabil are single strings rather than collections, so whatever each
        /// element holds arrives as one text value for the reader to split if needed.
        /// </summary>
        private string tagsField;

        /// <summary>
        /// QuantidadeAcessos and QuantidadeTotalAcessos are counts held as text. Arithmetic on them
        /// needs parsing first, and a non-numeric value is accepted here without error.
        /// </summary>
        private string quantidadeAcessosField;

        private string quantidadeTotalAcessosField;

        private string idsTelasContabilField;

        private string ultimaAtualizacaoField;

        /// <summary>
        /// Ativo is a string, not a bool, so its text is kept verbatim and any true/false meaning
        /// is decided by the reader.
        /// </summary>
        private string ativoField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "id")]
        public string Id
        {
            get { return idField; }
            set { idField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "codigo")]
        public string Codigo
        {
            get { return codigoField; }
            set { codigoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "sistema")]
        public string Sistema
        {
            get { return sistemaField; }
            set { sistemaField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "modulo")]
        public string Modulo
        {
            get { return moduloField; }
            set { moduloField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "classificacao")]
        public string Classificacao
        {
            get { return classificacaoField; }
            set { classificacaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "proximaRevisao")]
        public string ProximaRevisao
        {
            get { return proximaRevisaoField; }
            set { proximaRevisaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "validoDe")]
        public string ValidoDe
        {
            get { return validoDeField; }
            set { validoDeField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "validoAte")]
        public string ValidoAte
        {
            get { return validoAteField; }
            set { validoAteField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "pergunta")]
        public string Pergunta
        {
            get { return perguntaField; }
            set { perguntaField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "titulo")]
        public string Titulo
        {
            get { return tituloField; }
            set { tituloField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "tipo")]
        public string Tipo
        {
            get { return tipoField; }
            set { tipoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "tags")]
        public string Tags
        {
            get { return tagsField; }
            set { tagsField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "quantidadeAcessos")]
        public string QuantidadeAcessos
        {
            get { return quantidadeAcessosField; }
            set { quantidadeAcessosField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "quantidadeTotalAcessos")]
        public string QuantidadeTotalAcessos
        {
            get { return quantidadeTotalAcessosField; }
            set { quantidadeTotalAcessosField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "idsTelasContabil")]
        public string IdsTelasContabil
        {
            get { return idsTelasContabilField; }
            set { idsTelasContabilField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ultimaAtualizacao")]
        public string UltimaAtualizacao
        {
            get { return ultimaAtualizacaoField; }
            set { ultimaAtualizacaoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ativo")]
        public string Ativo
        {
            get { return ativoField; }
            set { ativoField = value; }
        }
    }

    /// <summary>
    /// The list root is perguntaSolucoess and each child is perguntaSolucoes. Both names must match
    /// the document exactly, case included, for the list to fill.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "perguntaSolucoess")]
    public class ListaPerguntasSolucoes
    {

        private System.Collections.Generic.List<PerguntaSolucao> perguntasSolucoesField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "perguntaSolucoes")]
        public System.Collections.Generic.List<PerguntaSolucao> PerguntasSolucoes
        {
            get { return perguntasSolucoesField; }
            set { perguntasSolucoesField = value; }
        }
    }
}
