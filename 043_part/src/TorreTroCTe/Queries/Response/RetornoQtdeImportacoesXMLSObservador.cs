/*
 * Defines the JSON shapes, mapped through Newtonsoft.Json, for import counts, per-competencia
 * import totals and per-company import settings. Each property carries a JsonProperty attribute
 * that fixes its camelCase JSON key, so serialized output uses exactly those names whatever the C#
 * property is called. A key missing from the JSON leaves the type default: 0 for int, false for
 * bool, null for strings and nested objects. ConfiguracoesImportacao is the root of the settings
 * tree; each of its properties holds one small class of on/off flags for one import source.
 */
using Newtonsoft.Json;

namespace TorreTroCTe.Queries.Response
{
    /// <summary>
    /// Holds a count plus the last emitted competencia. The competencia is kept as the raw JSON
    /// string with no date parsing, so any format the source sends passes through unchanged.
    /// </summary>
    public class RetornoQtdeImportacoesXMLSObservador
    {
        [JsonProperty("quantidade")]
        public int Quantidade { get; set; }

        [JsonProperty("ultimaCompetenciaEmitida")]
        public string UltimaCompetenciaEmitida { get; set; }
    }

    /// <summary>
    /// Has the same two JSON keys and types as the class above, so one JSON text deserializes into
    /// either class with equal values.
    /// </summary>
    public class RetornoQtdeDocumentosEmitidos
    {
        [JsonProperty("quantidade")]
        public int Quantidade { get; set; }

        [JsonProperty("ultimaCompetenciaEmitida")]
        public string UltimaCompetenciaEmitida { get; set; }
    }

    /// <summary>
    /// One competencia paired with its count. A list of these forms a per-period breakdown, and an
    /// entry whose "quantidade" key is absent reads as 0.
    /// </summary>
    public class RetornoQtdeImportacoesCompetencia
    {
        [JsonProperty("competencia")]
        public string Competencia { get; set; }

        [JsonProperty("quantidade")]
        public int Quantidade { get; set; }
    }

    /// <summary>
    /// The count key here is "quantidadeParcelasRecebidasImportacao", not "quantidade", so JSON
    /// shaped like the classes above leaves this count at 0.
    /// </summary>
    public class RetornoParcelasRecebidasImportacao
    {
        [JsonProperty("competencia")]
        public string Competencia { get; set; }

        [JsonProperty("quantidadeParcelasRecebidasImportacao")]
        public int QuantidadeParcelasRecebidasImportacao { get; set; }
    }

    /// <summary>
    /// Each nested property is null when its key is absent or null in the JSON. Code that reads a
    /// flag, such as ImportacaoNFeXML.ConfigEntrada, must null-check the nested object first or it
    /// throws NullReferenceException.
    /// </summary>
    public class ConfiguracoesImportacao
    {
        [JsonProperty("noSerie")]
        public string NoSerie { get; set; }

        /// <summary>
        /// A missing id deserializes to 0. A non-numeric value in the JSON makes deserialization
        /// throw rather than fall back to 0.
        /// </summary>
        [JsonProperty("idEmpresa")]
        public int IdEmpresa { get; set; }

        [JsonProperty("idSistema")]
        public int IdSistema { get; set; }

        [JsonProperty("idModulo")]
        public int IdModulo { get; set; }

        [JsonProperty("importacaoNFeXML")]
        public ImportacaoNFeXML ImportacaoNFeXML { get; set; }

        [JsonProperty("importacaoNFePortal")]
        public ImportacaoNFePortal ImportacaoNFePortal { get; set; }

        [JsonProperty("importacaoNFCeXML")]
        public ImportacaoNFCeXML ImportacaoNFCeXML { get; set; }

        [JsonProperty("importacaoCFeXML")]
        public ImportacaoCFeXML ImportacaoCFeXML { get; set; }

        [JsonProperty("importacaoCTePortal")]
        public ImportacaoCTePortal ImportacaoCTePortal { get; set; }

        [JsonProperty("importacaoCTeXML")]
        public ImportacaoCTeXML ImportacaoCTeXML { get; set; }

        [JsonProperty("importacaoSPEDFiscal")]
        public ImportacaoSPEDFiscal ImportacaoSPEDFiscal { get; set; }

        [JsonProperty("importacaoSPEDPisCofins")]
        public ImportacaoSPEDPisCofins ImportacaoSPEDPisCofins { get; set; }

        [JsonProperty("importacaoCupomFiscalAtoCotepe")]
        public ImportacaoCupomFiscalAtoCotepe ImportacaoCupomFiscalAtoCotepe { get; set; }

        [JsonProperty("importacaoConvenioICMS115")]
        public ImportacaoConvenioICMS115 ImportacaoConvenioICMS115 { get; set; }

        [JsonProperty("importacaoBPeXML")]
        public ImportacaoBPeXML ImportacaoBPeXML { get; set; }

        [JsonProperty("importacaoNFSePaulistana")]
        public ImportacaoNFSePaulistana ImportacaoNFSePaulistana { get; set; }

        [JsonProperty("importacaoSintegra")]
        public ImportacaoSintegra ImportacaoSintegra { get; set; }

        [JsonProperty("importacaoNFSeXML")]
        public ImportacaoNFSeXML ImportacaoNFSeXML { get; set; }

        [JsonProperty("importacaoSEFAZRS")]
        public ImportacaoSEFAZRS ImportacaoSEFAZRS { get; set; }

        [JsonProperty("importacaoSEFAZMT")]
        public ImportacaoSEFAZMT ImportacaoSEFAZMT { get; set; }

        [JsonProperty("importacaoSEFAZES")]
        public ImportacaoSEFAZES ImportacaoSEFAZES { get; set; }

        [JsonProperty("importacaoSEFAZSC")]
        public ImportacaoSEFAZSC ImportacaoSEFAZSC { get; set; }

        [JsonProperty("importacaoWebserviceSEFAZ")]
        public ImportacaoWebserviceSEFAZ ImportacaoWebserviceSEFAZ { get; set; }
    }

    /// <summary>
    /// The entrada and saida flags are independent, so either, both or neither may be on. Both read
    /// false when their keys are missing.
    /// </summary>
    public class ImportacaoNFeXML
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    public class ImportacaoNFePortal
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    public class ImportacaoNFCeXML
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    /// <summary>
    /// Only one flag, under the key "config", with no entrada or saida split. A "configEntrada" key
    /// sent for this source is ignored under default serializer settings.
    /// </summary>
    public class ImportacaoCFeXML
    {
        [JsonProperty("config")]
        public bool Config { get; set; }
    }

    public class ImportacaoCTePortal
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    public class ImportacaoCTeXML
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    /// <summary>
    /// Five independent flags. ConfigReducaoZ, ConfigBilhetePassagem and ConfigCFe go beyond the
    /// plain entrada/saida pair and each defaults to false.
    /// </summary>
    public class ImportacaoSPEDFiscal
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }

        [JsonProperty("configReducaoZ")]
        public bool ConfigReducaoZ { get; set; }

        [JsonProperty("configBilhetePassagem")]
        public bool ConfigBilhetePassagem { get; set; }

        [JsonProperty("configCFe")]
        public bool ConfigCFe { get; set; }
    }

    /// <summary>
    /// Adds a servico flag to the entrada/saida pair. All three are read separately.
    /// </summary>
    public class ImportacaoSPEDPisCofins
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }

        [JsonProperty("configServico")]
        public bool ConfigServico { get; set; }
    }

    public class ImportacaoCupomFiscalAtoCotepe
    {
        [JsonProperty("config")]
        public bool Config { get; set; }
    }

    public class ImportacaoConvenioICMS115
    {
        [JsonProperty("config")]
        public bool Config { get; set; }
    }

    public class ImportacaoBPeXML
    {
        [JsonProperty("config")]
        public bool Config { get; set; }
    }

    /// <summary>
    /// Has the same three keys as ImportacaoSPEDPisCofins but is a distinct type, so one cannot be
    /// assigned to a property typed as the other.
    /// </summary>
    public class ImportacaoNFSePaulistana
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }

        [JsonProperty("configServico")]
        public bool ConfigServico { get; set; }
    }

    /// <summary>
    /// Has the entrada/saida pair plus a ReducaoZ flag, a subset of the flags on
    /// ImportacaoSPEDFiscal.
    /// </summary>
    public class ImportacaoSintegra
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }

        [JsonProperty("configReducaoZ")]
        public bool ConfigReducaoZ { get; set; }
    }

    /// <summary>
    /// Has entrada and servico but no saida. A "configSaida" key in the JSON is ignored under
    /// default settings and is written nowhere.
    /// </summary>
    public class ImportacaoNFSeXML
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configServico")]
        public bool ConfigServico { get; set; }
    }

    /// <summary>
    /// The four SEFAZ state classes that follow share this exact entrada/saida shape, yet each is a
    /// separate type bound to its own key on ConfiguracoesImportacao.
    /// </summary>
    public class ImportacaoSEFAZRS
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    public class ImportacaoSEFAZMT
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    public class ImportacaoSEFAZES
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }

    public class ImportacaoSEFAZSC
    {
        [JsonProperty("configEntrada")]
        public bool ConfigEntrada { get; set; }

        [JsonProperty("configSaida")]
        public bool ConfigSaida { get; set; }
    }
}
