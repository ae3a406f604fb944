/*
 * Newtonsoft.Json data shapes for a fiscal payload, with each JSON key set by a JsonProperty
 * attribute and not by the C# property name. DadosFiscais is the root object. It carries series
 * number, company, system and module identifiers, plus nested parameter, gross revenue, 꾈꼮, 꾈꼣, 꾈꽻
 * and 꾈꼚 objects. Every property is a plain get/set with no checks. After deserialization, a key
 * missing from the JSON leaves a reference member null and an int member 0.
 */
namespace 꾈
{
    using Newtonsoft.Json;

    /// <summary>
    /// Root object; renaming a JSON key in an attribute changes the wire format, but renaming a
    /// property does not.
    /// </summary>
    public class DadosFiscais
    {
        private string _noSerie;

        private string _idEmpresa;

        private int _idSistema;

        private int _idModulo;

        private ParametrosFiscais _parametros;

        private ReceitaBruta _receitaBruta;

        private 꾈꼮 _notas;

        private 꾈꼣 apuracao;

        private 꾈꽻 _guias;

        private 꾈꼚 _informativos;

        [JsonProperty("noSerie")]
        public string NoSerie
        {
            get { return this._noSerie; }
            set { this._noSerie = value; }
        }

        /// <summary>
        /// Company id is a string here, while DadosLancamentos maps the same "idEmpresa" key to an
        /// int.
        /// </summary>
        [JsonProperty("idEmpresa")]
        public string IdEmpresa
        {
            get { return this._idEmpresa; }
            set { this._idEmpresa = value; }
        }

        [JsonProperty("idSistema")]
        public int IdSistema
        {
            get { return this._idSistema; }
            set { this._idSistema = value; }
        }

        [JsonProperty("idModulo")]
        public int IdModulo
        {
            get { return this._idModulo; }
            set { this._idModulo = value; }
        }

        [JsonProperty("parametros")]
        public ParametrosFiscais Parametros
        {
            get { return this._parametros; }
            set { this._parametros = value; }
        }

        [JsonProperty("receitaBruta")]
        public ReceitaBruta ReceitaBruta
        {
            get { return this._receitaBruta; }
            set { this._receitaBruta = value; }
        }

        [JsonProperty("notas")]
        public 꾈꼮 Notas
        {
            get { return this._notas; }
            set { this._notas = value; }
        }

        [JsonProperty("apuracao")]
        public 꾈꼣 Apuracao
        {
            get { return this.apuracao; }
            set { this.apuracao = value; }
        }

        [JsonProperty("guias")]
        public 꾈꽻 Guias
        {
            get { return this._guias; }
            set { this._guias = value; }
        }

        [JsonProperty("informativos")]
        public 꾈꼚 Informativos
        {
            get { return this._informativos; }
            set { this._informativos = value; }
        }
    }

    /// <summary>
    /// Both values stay strings, so the text is passed through as received and is never parsed.
    /// </summary>
    public class ParametrosFiscais
    {
        private string _preenchido;

        private string _regimeFederalUltimaVigencia;

        [JsonProperty("preenchido")]
        public string Preenchido
        {
            get { return this._preenchido; }
            set { this._preenchido = value; }
        }

        [JsonProperty("regimeFederalUltimaVigencia")]
        public string RegimeFederalUltimaVigencia
        {
            get { return this._regimeFederalUltimaVigencia; }
            set { this._regimeFederalUltimaVigencia = value; }
        }
    }

    /// <summary>
    /// The JSON key "RBUltimos12meses" uses a lowercase "m" while the property ends in "Meses";
    /// only the attribute spelling is used on the wire.
    /// </summary>
    public class ReceitaBruta
    {
        private string _RBUltimos12meses;

        [JsonProperty("RBUltimos12meses")]
        public string RBUltimos12Meses
        {
            get { return this._RBUltimos12meses; }
            set { this._RBUltimos12meses = value; }
        }
    }

    /// <summary>
    /// Same three keys and types as Lancamento in DadosLancamentos: competence as a string,
    /// quantity and origin as ints.
    /// </summary>
    public class LancamentoFiscal
    {
        private string _competencia;

        private int _quantidade;

        private int _origem;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get { return this._competencia; }
            set { this._competencia = value; }
        }

        [JsonProperty("quantidade")]
        public int Quantidade
        {
            get { return this._quantidade; }
            set { this._quantidade = value; }
        }

        [JsonProperty("origem")]
        public int Origem
        {
            get { return this._origem; }
            set { this._origem = value; }
        }
    }
}
