/*
 * Newtonsoft.Json data shapes for an accounting-entries payload, with JSON keys fixed by
 * JsonProperty attributes. DadosLancamentos is the root object. It carries series number and
 * integer company, system and module ids, plus parameters, a list of Lancamento entries and an
 * opening-balance record. Every property is a plain get/set with no validation. After
 * deserialization, absent keys leave the list and the nested objects null and the ints 0, so a
 * reader must null-check before iterating.
 */
namespace 꾈
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class DadosLancamentos
    {
        private string _noSerie;

        /// <summary>
        /// Unlike DadosFiscais, "idEmpresa" is an int here, so a JSON string value that is not
        /// numeric fails to deserialize.
        /// </summary>
        private int _idEmpresa;

        private int _idSistema;

        private int _idModulo;

        private ParametrosLancamentos _parametros;

        /// <summary>
        /// Null, not empty, when "lancamentos" is absent from the JSON; an empty JSON array gives
        /// an empty list.
        /// </summary>
        private List<Lancamento> _lancamentos;

        private BalancoAbertura _balancoAbertura;

        [JsonProperty("noSerie")]
        public string NoSerie
        {
            get { return this._noSerie; }
            set { this._noSerie = value; }
        }

        [JsonProperty("idEmpresa")]
        public int IdEmpresa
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
        public ParametrosLancamentos Parametros
        {
            get { return this._parametros; }
            set { this._parametros = value; }
        }

        [JsonProperty("lancamentos")]
        public List<Lancamento> Lancamentos
        {
            get { return this._lancamentos; }
            set { this._lancamentos = value; }
        }

        [JsonProperty("balancoAbertura")]
        public BalancoAbertura BalancoAbertura
        {
            get { return this._balancoAbertura; }
            set { this._balancoAbertura = value; }
        }
    }

    public class ParametrosLancamentos
    {
        private string _preenchido;

        [JsonProperty("preenchido")]
        public string Preenchido
        {
            get { return this._preenchido; }
            set { this._preenchido = value; }
        }
    }

    /// <summary>
    /// Single entry with competence kept as raw text; nothing here checks its format.
    /// </summary>
    public class Lancamento
    {
        private string competencia;

        private int quantidade;

        private int origem;

        [JsonProperty("competencia")]
        public string Competencia
        {
            get { return competencia; }
            set { competencia = value; }
        }

        [JsonProperty("quantidade")]
        public int Quantidade
        {
            get { return quantidade; }
            set { quantidade = value; }
        }

        [JsonProperty("origem")]
        public int Origem
        {
            get { return origem; }
            set { origem = value; }
        }
    }

    /// <summary>
    /// Opening balance record; the date is kept as a string, so no date parsing or culture applies.
    /// </summary>
    public class BalancoAbertura
    {
        private string _dataLancamento;

        private int _tipoLancamento;

        private int _qtdPartidadasLancamento;

        [JsonProperty("dataLancamento")]
        public string DataLancamento
        {
            get { return this._dataLancamento; }
            set { this._dataLancamento = value; }
        }

        [JsonProperty("tipoLancamento")]
        public int TipoLancamento
        {
            get { return this._tipoLancamento; }
            set { this._tipoLancamento = value; }
        }

        /// <summary>
        /// The JSON key is spelled "qtdPartidadasLancamento" and must stay exactly so to match the
        /// payload.
        /// </summary>
        [JsonProperty("qtdPartidadasLancamento")]
        public int QtdPartidadasLancamento
        {
            get { return this._qtdPartidadasLancamento; }
            set { this._qtdPartidadasLancamento = value; }
        }
    }
}
