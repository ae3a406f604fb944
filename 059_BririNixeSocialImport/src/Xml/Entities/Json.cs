/*
 * Defines Newtonsoft.Json data classes for JSON shaped after eSocial XML. They cover contract
 * start and termination blocks, leave, education institution, lawsuits, post-termination pay,
 * severance items and signature parts, plus the wrapper that pairs a returned event with its
 * receipt. The classes hold no logic and nest only by reference, so one deserialization call on an
 * outer type fills the whole tree and leaves any absent branch null. Most properties bind through
 * JsonProperty with NullValueHandling.Ignore, and the rest bind by their own property name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    //#############################################################################################################
    internal class InfoTsvInicio
    {
        /// <summary>
        /// Each property maps one JSON key. With NullValueHandling.Ignore, a null value is left out
        /// when writing, and a JSON null is skipped when reading, so the property keeps its default
        /// instead of being assigned. Dates such as dtInicio stay strings, so no date parsing or
        /// format check happens at this level.
        /// </summary>
        [JsonProperty("cadIni", NullValueHandling = NullValueHandling.Ignore)]
        public string CadIni { get; set; }

        [JsonProperty("matricula", NullValueHandling = NullValueHandling.Ignore)]
        public string Matricula { get; set; }

        [JsonProperty("codCateg", NullValueHandling = NullValueHandling.Ignore)]
        public string CodCateg { get; set; }

        [JsonProperty("dtInicio", NullValueHandling = NullValueHandling.Ignore)]
        public string DtInicio { get; set; }

        [JsonProperty("nrProcTrab", NullValueHandling = NullValueHandling.Ignore)]
        public string NrProcTrab { get; set; }

        [JsonProperty("natAtividade", NullValueHandling = NullValueHandling.Ignore)]
        public string NatAtividade { get; set; }

        /// <summary>
        /// These nested blocks stay null when their key is missing, so code reading
        /// InfoComplementares, MudancaCPF, Afastamento or Termino must check for null before going
        /// deeper.
        /// </summary>
        [JsonProperty("infoComplementares", NullValueHandling = NullValueHandling.Ignore)]
        public InfoComplementares InfoComplementares { get; set; }

        [JsonProperty("mudancaCPF", NullValueHandling = NullValueHandling.Ignore)]
        public MudancaCpf MudancaCPF { get; set; }

        [JsonProperty("afastamento", NullValueHandling = NullValueHandling.Ignore)]
        public Afastamento Afastamento { get; set; }

        [JsonProperty("termino", NullValueHandling = NullValueHandling.Ignore)]
        public Termino Termino { get; set; }
    }
    //#############################################################################################################
    internal class InfoTsvTermino
    {
        /// <summary>
        /// Percentages and amounts such as percAliment and vrAlim are kept as strings, like the
        /// dates, so any arithmetic needs the text parsed first; this class only carries it.
        /// </summary>
        [JsonProperty("dtTerm", NullValueHandling = NullValueHandling.Ignore)]
        public string DtTerm { get; set; }

        [JsonProperty("mtvDesligTSV", NullValueHandling = NullValueHandling.Ignore)]
        public string MtvDesligTSV { get; set; }

        [JsonProperty("pensAlim", NullValueHandling = NullValueHandling.Ignore)]
        public string PensAlim { get; set; }

        [JsonProperty("percAliment", NullValueHandling = NullValueHandling.Ignore)]
        public string PercAliment { get; set; }

        [JsonProperty("vrAlim", NullValueHandling = NullValueHandling.Ignore)]
        public string VrAlim { get; set; }

        [JsonProperty("nrProcTrab", NullValueHandling = NullValueHandling.Ignore)]
        public string NrProcTrab { get; set; }

        [JsonProperty("mudancaCPF", NullValueHandling = NullValueHandling.Ignore)]
        public MudancaCpf MudancaCPF { get; set; }

        /// <summary>
        /// VerbasResc brings in the severance lists. RemunAposTerm is a separate two-field block
        /// that has the same keys as RemunAposDeslig.
        /// </summary>
        [JsonProperty("verbasResc", NullValueHandling = NullValueHandling.Ignore)]
        public VerbasResc VerbasResc { get; set; }

        [JsonProperty("remunAposTerm", NullValueHandling = NullValueHandling.Ignore)]
        public RemunAposTerm RemunAposTerm { get; set; }
    }
    //#############################################################################################################
    internal class IniAfastamento
    {
        /// <summary>
        /// No JsonProperty attributes here. Newtonsoft matches these lowercase names to JSON keys
        /// by name, exact first and then ignoring case. When writing, it emits the names as spelled
        /// here and, unless the serializer settings say otherwise, writes null values rather than
        /// skipping them.
        /// </summary>
        public string dtIniAfast { get; set; }
        public string codMotAfast { get; set; }
        public string infoMesmoMtv { get; set; }
        public string tpAcidTransito { get; set; }
        public string observacao { get; set; }
        /// <summary>
        /// perAquis, infoCessao, infoMandSind and infoMandElet are optional nested blocks that
        /// remain null when their key is absent.
        /// </summary>
        public PerAquis perAquis { get; set; }
        public InfoCessao infoCessao { get; set; }
        public InfoMandSind infoMandSind { get; set; }
        public InfoMandElet infoMandElet { get; set; }
    }
    //#############################################################################################################
    internal class InstEnsino
    {
        /// <summary>
        /// All fields are strings, so cep and codMunic keep any leading zeros that a numeric type
        /// would drop.
        /// </summary>
        [JsonProperty("cnpjInstEnsino", NullValueHandling = NullValueHandling.Ignore)]
        public string CnpjInstEnsino { get; set; }

        [JsonProperty("nmRazao", NullValueHandling = NullValueHandling.Ignore)]
        public string NmRazao { get; set; }

        [JsonProperty("dscLograd", NullValueHandling = NullValueHandling.Ignore)]
        public string DscLograd { get; set; }

        [JsonProperty("nrLograd", NullValueHandling = NullValueHandling.Ignore)]
        public string NrLograd { get; set; }

        [JsonProperty("bairro", NullValueHandling = NullValueHandling.Ignore)]
        public string Bairro { get; set; }

        [JsonProperty("cep", NullValueHandling = NullValueHandling.Ignore)]
        public string Cep { get; set; }

        [JsonProperty("codMunic", NullValueHandling = NullValueHandling.Ignore)]
        public string CodMunic { get; set; }

        [JsonProperty("uf", NullValueHandling = NullValueHandling.Ignore)]
        public string Uf { get; set; }
    }
    //#############################################################################################################
    internal class KeyInfo
    {
        /// <summary>
        /// Binds by property name only. The PascalCase name matches a key spelled X509Data
        /// directly, and the certificate below it is taken as one string.
        /// </summary>
        public X509Data X509Data { get; set; }
    }
    //#############################################################################################################
    internal class LocalTempDom
    {
        /// <summary>
        /// Same binding rule as IniAfastamento: bare names, matched by spelling, with nulls written
        /// out under default settings.
        /// </summary>
        public string tpLograd { get; set; }
        public string dscLograd { get; set; }
        public string nrLograd { get; set; }
        public string complemento { get; set; }
        public string bairro { get; set; }
        public string cep { get; set; }
        public string codMunic { get; set; }
        public string uf { get; set; }
    }
    //#############################################################################################################
    internal class Observacoes
    {
        [JsonProperty("observacao", NullValueHandling = NullValueHandling.Ignore)]
        public string Observacao { get; set; }

    }
    //#############################################################################################################
    internal class PerAquis
    {
        /// <summary>
        /// Both dates stay strings; nothing here checks that dtInicio comes before dtFim.
        /// </summary>
        public string dtInicio { get; set; }
        public string dtFim { get; set; }
    }
    //#############################################################################################################
    internal class ProcCS
    {
        [JsonProperty("nrProcJud", NullValueHandling = NullValueHandling.Ignore)]
        public string NrProcJud { get; set; }
    }
    //#############################################################################################################
    internal class ProcJudTrab
    {
        /// <summary>
        /// Items of this class arrive as the ProcJudTrab list of VerbasResc, through the converter
        /// named on that property.
        /// </summary>
        [JsonProperty("tpTrib", NullValueHandling = NullValueHandling.Ignore)]
        public string TpTrib { get; set; }

        [JsonProperty("nrProcJud", NullValueHandling = NullValueHandling.Ignore)]
        public string NrProcJud { get; set; }

        [JsonProperty("codSusp", NullValueHandling = NullValueHandling.Ignore)]
        public string CodSusp { get; set; }
    }
    //#############################################################################################################
    internal class RemunAposDeslig
    {
        /// <summary>
        /// Same two keys as RemunAposTerm, but a distinct type, so an instance of one cannot be
        /// assigned where the other is expected.
        /// </summary>
        [JsonProperty("indRemun", NullValueHandling = NullValueHandling.Ignore)]
        public string IndRemun { get; set; }

        [JsonProperty("dtFimRemun", NullValueHandling = NullValueHandling.Ignore)]
        public string DtFimRemun { get; set; }
    }
    //#############################################################################################################
    internal class RemunAposTerm
    {
        [JsonProperty("indRemun", NullValueHandling = NullValueHandling.Ignore)]
        public string IndRemun { get; set; }

        [JsonProperty("dtFimRemun", NullValueHandling = NullValueHandling.Ignore)]
        public string DtFimRemun { get; set; }
    }   
    //#############################################################################################################
    internal class RemunOutrEmpr
    {
        /// <summary>
        /// vlrRemunOE is a string, so the amount is carried as text with no numeric conversion
        /// here.
        /// </summary>
        [JsonProperty("tpInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string TpInsc { get; set; }

        [JsonProperty("nrInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string NrInsc { get; set; }

        [JsonProperty("codCateg", NullValueHandling = NullValueHandling.Ignore)]
        public string CodCateg { get; set; }

        [JsonProperty("vlrRemunOE", NullValueHandling = NullValueHandling.Ignore)]
        public string VlrRemunOE { get; set; }
    }
    //#############################################################################################################
    internal class RetornoEventoCompleto
    {
        /// <summary>
        /// Evento and Recibo are read independently of each other, so either can be null while the
        /// other is filled.
        /// </summary>
        [JsonProperty("evento", NullValueHandling = NullValueHandling.Ignore)]
        public EventoEsocial Evento { get; set; }

        [JsonProperty("recibo", NullValueHandling = NullValueHandling.Ignore)]
        public ReciboEventoEsocial Recibo { get; set; }
    }
    //#############################################################################################################
    internal class EventoEsocial
    {
        [JsonProperty("eSocial", NullValueHandling = NullValueHandling.Ignore)]
        public ESocial EventoESocial { get; set; }
    }
    /// <summary>
    /// Start of the receipt chain. From a RetornoEventoCompleto r, the receipt number is
    /// r.Recibo.Esocial.NumeroRecibo.NumeroRecibo.NumeroRecibo, following the keys recibo, eSocial,
    /// retornoEvento, recibo and nrRecibo. A missing key at any level leaves that level null, so
    /// each step needs a null check, as in
    /// r.Recibo?.Esocial?.NumeroRecibo?.NumeroRecibo?.NumeroRecibo.
    /// </summary>
    internal class ReciboEventoEsocial
    {
        [JsonProperty("eSocial", NullValueHandling = NullValueHandling.Ignore)]
        public ReciboEsocial Esocial { get; set; }
    }
    internal class ReciboEsocial
    {
        /// <summary>
        /// The C# name NumeroRecibo does not match the key: the JsonProperty name decides the
        /// binding, so this property reads retornoEvento and holds an object, not the number.
        /// </summary>
        [JsonProperty("retornoEvento", NullValueHandling = NullValueHandling.Ignore)]
        public ReciboEvento NumeroRecibo { get; set; }
    }
    internal class ReciboEvento
    {
        /// <summary>
        /// Reads the recibo key one level below retornoEvento; the property is again named
        /// NumeroRecibo although it holds an object.
        /// </summary>
        [JsonProperty("recibo", NullValueHandling = NullValueHandling.Ignore)]
        public NrRecibo NumeroRecibo { get; set; }

    }
    internal class NrRecibo
    {
        /// <summary>
        /// End of the chain: the receipt number itself, as a string.
        /// </summary>
        [JsonProperty("nrRecibo", NullValueHandling = NullValueHandling.Ignore)]
        public string NumeroRecibo { get; set; }
    }
    //#############################################################################################################
    internal class SignatureMethod
    {
        /// <summary>
        /// The @ prefix is the form Newtonsoft's XML-to-JSON conversion gives to XML attributes, so
        /// this reads the Algorithm attribute of the element.
        /// </summary>
        [JsonProperty("@Algorithm", NullValueHandling = NullValueHandling.Ignore)]
        public string Algorithm { get; set; }
    }
    //#############################################################################################################
    internal class SignatureValue
    {
        [JsonProperty("_Id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty("__text", NullValueHandling = NullValueHandling.Ignore)]
        public string Text { get; set; }
    }
    //#############################################################################################################
    internal class SignedInfo
    {
        /// <summary>
        /// Binds by property name; each part is a nested object that stays null when its key is
        /// absent.
        /// </summary>
        public CanonicalizationMethod CanonicalizationMethod { get; set; }
        public SignatureMethod SignatureMethod { get; set; }
        public Reference Reference { get; set; }
    }
    //#############################################################################################################
    internal class SupervisorEstagio
    {
        [JsonProperty("cpfSupervisor", NullValueHandling = NullValueHandling.Ignore)]
        public string CpfSupervisor { get; set; }

        [JsonProperty("nmSuperv", NullValueHandling = NullValueHandling.Ignore)]
        public string NmSuperv { get; set; }
    }
    //#############################################################################################################
    internal class Termino
    {
        /// <summary>
        /// Holds only the end date; InfoTsvTermino is the separate type for the full termination
        /// block.
        /// </summary>
        [JsonProperty("dtTerm", NullValueHandling = NullValueHandling.Ignore)]
        public string DtTerm { get; set; }
    }
    //#############################################################################################################
    internal class TrabImig
    {
        [JsonProperty("tmpResid", NullValueHandling = NullValueHandling.Ignore)]
        public string TmpResid { get; set; }

        [JsonProperty("condIng", NullValueHandling = NullValueHandling.Ignore)]
        public string CondIng { get; set; }
    }
    //#############################################################################################################
    internal class VerbasResc
    {
        /// <summary>
        /// dmDev and procJudTrab are read and written through EsocialConverter for their item type
        /// rather than through Newtonsoft's default list handling, so that converter decides how
        /// the JSON value becomes the list.
        /// </summary>
        [JsonProperty("dmDev", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(EsocialConverter<DmDev>))]
        public List<DmDev> DmDev { get; set; }

        [JsonProperty("procJudTrab", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(EsocialConverter<ProcJudTrab>))]
        public List<ProcJudTrab> ProcJudTrab { get; set; }

        /// <summary>
        /// InfoMV and ProcCS are single objects, not lists, and use no converter.
        /// </summary>
        [JsonProperty("infoMV", NullValueHandling = NullValueHandling.Ignore)]
        public InfoMV InfoMV { get; set; }

        [JsonProperty("procCS", NullValueHandling = NullValueHandling.Ignore)]
        public ProcCS ProcCS { get; set; }
    }
    //#############################################################################################################
    internal class X509Data
    {
        /// <summary>
        /// The certificate is kept as one string, with no decoding at this level.
        /// </summary>
        public string X509Certificate { get; set; }
    }
}
