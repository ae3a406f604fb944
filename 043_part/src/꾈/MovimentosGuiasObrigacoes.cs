/*
 * Declares data classes for movements, guides and obligations that Newtonsoft.Json maps by the
 * keys in their JsonProperty attributes. Movimentos groups three lists, while Guias and Obrigacoes
 * group two each. Apart from the entries of Entradas, whose element type is not defined here, the
 * list elements are small records keyed by a competencia string. Nothing here parses periods,
 * sorts, totals or deduplicates, so list order and contents are exactly as deserialized or
 * assigned. Missing keys leave lists null and ints zero.
 */
namespace 꾈
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// MovimentoSaida and MovimentoServico have the same three keys and types but remain separate
    /// classes. A list of one type cannot hold the other, and changing one does not change the
    /// other.
    /// </summary>
    public class MovimentoSaida
    {
        private string competencia;
        private int quantidade;
        /// <summary>
        /// Origem is an int here, whereas ParametrosFolha and InssServico keep a key of the same
        /// name as a string. The same key name does not imply the same JSON type across classes.
        /// </summary>
        private int origem;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get => competencia;
            set => competencia = value;
        }

        [JsonProperty("quantidade")]
        public int Quantidade
        {
            get => quantidade;
            set => quantidade = value;
        }

        [JsonProperty("origem")]
        public int Origem
        {
            get => origem;
            set => origem = value;
        }
    }

    public class MovimentoServico
    {
        private string competencia;
        private int quantidade;
        private int origem;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get => competencia;
            set => competencia = value;
        }

        [JsonProperty("quantidade")]
        public int Quantidade
        {
            get => quantidade;
            set => quantidade = value;
        }

        [JsonProperty("origem")]
        public int Origem
        {
            get => origem;
            set => origem = value;
        }
    }

    /// <summary>
    /// The number of months and the latest period are stored side by side. The count is not
    /// computed from the period string.
    /// </summary>
    public class UltimaApuracao
    {
        private int quantidadeMesesApurados;
        private string ultimaCompetenciaApurada;

        [JsonProperty("quantidadeMesesApurados")]
        public int QuantidadeMesesApurados
        {
            get => quantidadeMesesApurados;
            set => quantidadeMesesApurados = value;
        }

        [JsonProperty("ultimaCompetenciaApurada")]
        public string UltimaCompetenciaApurada
        {
            get => ultimaCompetenciaApurada;
            set => ultimaCompetenciaApurada = value;
        }

    }

    /// <summary>
    /// The three lists are read and written independently. Any of them can be null while the others
    /// hold data.
    /// </summary>
    public class Movimentos
    {
        private List<꾈꼾> entradas;
        private List<MovimentoSaida> saidas;
        private List<MovimentoServico> servicos;

        [JsonProperty("entradas")]
        public List<꾈꼾> Entradas
        {
            get => entradas;
            set => entradas = value;
        }

        [JsonProperty("saidas")]
        public List<MovimentoSaida> Saidas
        {
            get => saidas;
            set => saidas = value;
        }

        [JsonProperty("servicos")]
        public List<MovimentoServico> Servicos
        {
            get => servicos;
            set => servicos = value;
        }
    }

    public class GuiaDas
    {
        private string competencia;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get => competencia;
            set => competencia = value;
        }
    }

    /// <summary>
    /// Unlike GuiaDas, each entry also carries an integer code. Two entries with the same
    /// competencia can therefore differ only by that code, and both are kept.
    /// </summary>
    public class GuiaDarf
    {
        private string competencia;
        private int codigoRecolhimento;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get => competencia;
            set => competencia = value;
        }

        [JsonProperty("codigoRecolhimento")]
        public int CodigoRecolhimento
        {
            get => codigoRecolhimento;
            set => codigoRecolhimento = value;
        }
    }

    public class Guias
    {
        private List<GuiaDas> das;
        private List<GuiaDarf> darf;

        /// <summary>
        /// The serializer matches the upper-case keys DAS and DARF. The Pascal-case property names
        /// play no part in the JSON.
        /// </summary>
        [JsonProperty("DAS")]
        public List<GuiaDas> Das
        {
            get => das;
            set => das = value;
        }

        [JsonProperty("DARF")]
        public List<GuiaDarf> Darf
        {
            get => darf;
            set => darf = value;
        }
    }

    /// <summary>
    /// Each element marks only a period. The same competencia may appear more than once in a list,
    /// because nothing enforces uniqueness.
    /// </summary>
    public class ObrigacaoSpedFiscal
    {
        private string competencia;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get => competencia;
            set => competencia = value;
        }
    }

    public class ObrigacaoEfdContribuicoes
    {
        private string competencia;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get => competencia;
            set => competencia = value;
        }
    }

    public class Obrigacoes
    {
        private List<ObrigacaoSpedFiscal> spedFiscal;
        private List<ObrigacaoEfdContribuicoes> efdContribuicoes;

        /// <summary>
        /// These keys are mixed-case strings that must match incoming JSON exactly as written in
        /// the attributes.
        /// </summary>
        [JsonProperty("SPEDFiscal")]
        public List<ObrigacaoSpedFiscal> SpedFiscal
        {
            get => spedFiscal;
            set => spedFiscal = value;
        }

        [JsonProperty("EFDContribuicoes")]
        public List<ObrigacaoEfdContribuicoes> EfdContribuicoes
        {
            get => efdContribuicoes;
            set => efdContribuicoes = value;
        }
    }
}
