/*
 * Defines a message as plain data classes that Newtonsoft.Json maps to and from JSON by the key in
 * each JsonProperty attribute. MensagemFolha is the top object: four header scalars, then nested
 * objects and lists whose classes follow it here, each holding only scalar properties. Every
 * property is a getter and setter over a private field, with no validation, conversion or
 * computation. A consumer therefore reads exactly what was deserialized or assigned. Keys absent
 * from the JSON leave their fields at the CLR default: null for strings, objects and lists, and
 * zero for ints.
 */
namespace 꾈
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Each reference-typed member is filled independently, so any section or list can be null
    /// after deserialization and must be checked before it is dereferenced or iterated.
    /// </summary>
    public class MensagemFolha
    {
        /// <summary>
        /// The series number is text while the other three header values are ints, so leading zeros
        /// or letters in it survive a round trip unchanged.
        /// </summary>
        private string noSerie;
        private int idEmpresa;
        private int idSistema;
        private int idModulo;
        private ParametrosFolha parametros;
        /// <summary>
        /// The JSON key is the upper-case INSSServicos from the attribute. The attribute string,
        /// not the property name, decides what must match in incoming data, so renaming the
        /// property alone leaves the wire format unchanged.
        /// </summary>
        private List<InssServico> inssServicos;
        private QuantidadeFuncionarios funcionarios;
        private CalculosFolha calculos;
        /// <summary>
        /// The property holds a list, but it is serialized under the singular key
        /// lancamentoRubrica. Any sender or reader must use that exact key.
        /// </summary>
        private List<LancamentoRubrica> lancamentosRubrica;
        private ConfiguracaoESocial eSocial;
        private ConfiguracaoEnvioRubricas envioRubricas;
        private ConfiguracaoCadastroEmpregados cadastroEmpregados;

        [JsonProperty("noSerie")]
        public string NoSerie
        {
            get => noSerie;
            set => noSerie = value;
        }

        [JsonProperty("idEmpresa")]
        public int IdEmpresa
        {
            get => idEmpresa;
            set => idEmpresa = value;
        }

        [JsonProperty("idSistema")]
        public int IdSistema
        {
            get => idSistema;
            set => idSistema = value;
        }

        [JsonProperty("idModulo")]
        public int IdModulo
        {
            get => idModulo;
            set => idModulo = value;
        }

        [JsonProperty("parametros")]
        public ParametrosFolha Parametros
        {
            get => parametros;
            set => parametros = value;
        }

        [JsonProperty("INSSServicos")]
        public List<InssServico> InssServicos
        {
            get => inssServicos;
            set => inssServicos = value;
        }

        [JsonProperty("funcionarios")]
        public QuantidadeFuncionarios Funcionarios
        {
            get => funcionarios;
            set => funcionarios = value;
        }

        [JsonProperty("calculos")]
        public CalculosFolha Calculos
        {
            get => calculos;
            set => calculos = value;
        }

        [JsonProperty("lancamentoRubrica")]
        public List<LancamentoRubrica> LancamentosRubrica
        {
            get => lancamentosRubrica;
            set => lancamentosRubrica = value;
        }

        [JsonProperty("eSocial")]
        public ConfiguracaoESocial ESocial
        {
            get => eSocial;
            set => eSocial = value;
        }

        [JsonProperty("envioRubricas")]
        public ConfiguracaoEnvioRubricas EnvioRubricas
        {
            get => envioRubricas;
            set => envioRubricas = value;
        }

        [JsonProperty("cadastroEmpregados")]
        public ConfiguracaoCadastroEmpregados CadastroEmpregados
        {
            get => cadastroEmpregados;
            set => cadastroEmpregados = value;
        }
    }

    public class ParametrosFolha
    {
        /// <summary>
        /// All three values are kept as strings rather than booleans or enums, so whatever text the
        /// JSON holds is stored verbatim. No accepted set of values is checked here.
        /// </summary>
        private string preenchido;
        private string regime;
        private string origem;

        [JsonProperty("preenchido")]
        public string Preenchido
        {
            get => preenchido;
            set => preenchido = value;
        }

        [JsonProperty("regime")]
        public string Regime
        {
            get => regime;
            set => regime = value;
        }

        [JsonProperty("origem")]
        public string Origem
        {
            get => origem;
            set => origem = value;
        }
    }

    /// <summary>
    /// This is one element of MensagemFolha.InssServicos. Nothing keys or deduplicates that list,
    /// so repeated idServico or idFPAS values are kept as separate entries.
    /// </summary>
    public class InssServico
    {
        private int idServico;
        private int idFpas;
        private string origem;

        [JsonProperty("idServico")]
        public int IdServico
        {
            get => idServico;
            set => idServico = value;
        }

        [JsonProperty("idFPAS")]
        public int IdFpas
        {
            get => idFpas;
            set => idFpas = value;
        }

        [JsonProperty("origem")]
        public string Origem
        {
            get => origem;
            set => origem = value;
        }
    }

    /// <summary>
    /// The class holds three pairs of counts, each with a Manual and a Convertido figure side by
    /// side. Nothing here sums them, chooses between them or requires a pair to agree.
    /// </summary>
    public class QuantidadeFuncionarios
    {
        private int nroEmpregadosManual;
        private int nroEmpregadosConvertido;
        private int nroContribuintesManual;
        private int nroContribuintesConvertido;
        private int nroEstagiariosManual;
        private int nroEstagiariosConvertido;

        /// <summary>
        /// The JSON keys for both employee counts are spelled nroEmpregrados..., which differs from
        /// the property names. Incoming data must use the attribute spelling, or these counts stay
        /// at zero.
        /// </summary>
        [JsonProperty("nroEmpregradosManual")]
        public int NroEmpregadosManual
        {
            get => nroEmpregadosManual;
            set => nroEmpregadosManual = value;
        }

        [JsonProperty("nroEmpregradosConvertido")]
        public int NroEmpregadosConvertido
        {
            get => nroEmpregadosConvertido;
            set => nroEmpregadosConvertido = value;
        }

        [JsonProperty("nroContribuintesManual")]
        public int NroContribuintesManual
        {
            get => nroContribuintesManual;
            set => nroContribuintesManual = value;
        }

        [JsonProperty("nroContribuintesConvertido")]
        public int NroContribuintesConvertido
        {
            get => nroContribuintesConvertido;
            set => nroContribuintesConvertido = value;
        }

        [JsonProperty("nroEstagiariosManual")]
        public int NroEstagiariosManual
        {
            get => nroEstagiariosManual;
            set => nroEstagiariosManual = value;
        }

        [JsonProperty("nroEstagiariosConvertido")]
        public int NroEstagiariosConvertido
        {
            get => nroEstagiariosConvertido;
            set => nroEstagiariosConvertido = value;
        }
    }

    /// <summary>
    /// The latest period is kept as text and never parsed, so its format is whatever the sender
    /// supplies. Ordering two values would compare them as strings.
    /// </summary>
    public class CalculosFolha
    {
        private int quantidadeCalculo;
        private string ultimaCompetencia;

        [JsonProperty("quantidadeCalculo")]
        public int QuantidadeCalculo
        {
            get => quantidadeCalculo;
            set => quantidadeCalculo = value;
        }

        [JsonProperty("ultimaCompetencia")]
        public string UltimaCompetencia
        {
            get => ultimaCompetencia;
            set => ultimaCompetencia = value;
        }
    }

    /// <summary>
    /// Each element pairs an employee id and a period with a count. The same employee can appear in
    /// several elements, since nothing groups or merges them.
    /// </summary>
    public class LancamentoRubrica
    {
        private int idEmpregado;
        private string competencia;
        private int quantidadeLancamento;

        [JsonProperty("idEmpregado")]
        public int IdEmpregado
        {
            get => idEmpregado;
            set => idEmpregado = value;
        }

        [JsonProperty("competencia")]
        public string Competencia
        {
            get => competencia;
            set => competencia = value;
        }

        [JsonProperty("quantidadeLancamento")]
        public int QuantidadeLancamento
        {
            get => quantidadeLancamento;
            set => quantidadeLancamento = value;
        }
    }

    public class ConfiguracaoESocial
    {
        private string enviaESocial;

        /// <summary>
        /// The key has a lower-case e in the middle (enviaeSocial), unlike the property name.
        /// Matching follows the attribute string.
        /// </summary>
        [JsonProperty("enviaeSocial")]
        public string EnviaESocial
        {
            get => enviaESocial;
            set => enviaESocial = value;
        }
    }

    public class ConfiguracaoEnvioRubricas
    {
        /// <summary>
        /// Like the other configuration values, this one is a string rather than a bool, so its
        /// content is passed through without interpretation.
        /// </summary>
        private string gerarRubricasPortalCliente;

        [JsonProperty("gerarRubricasPortalCliente")]
        public string GerarRubricasPortalCliente
        {
            get => gerarRubricasPortalCliente;
            set => gerarRubricasPortalCliente = value;
        }
    }

    public class ConfiguracaoCadastroEmpregados
    {
        private string permiteCadastrarEmpregadosNoPortal;

        /// <summary>
        /// The key and the property name end differently. The property is filled only from the key
        /// written in the attribute.
        /// </summary>
        [JsonProperty("permiteCadastrarEmpregadosOnvio")]
        public string PermiteCadastrarEmpregadosNoPortal
        {
            get => permiteCadastrarEmpregadosNoPortal;
            set => permiteCadastrarEmpregadosNoPortal = value;
        }
    }
}
