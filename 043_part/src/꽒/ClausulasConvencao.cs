/*
 * Plain data contracts that Newtonsoft.Json maps to and from snake_case JSON through the
 * JsonProperty names on each property. ClausulasConvencao groups salary floors, salary adjustments
 * and the other clause lists into a single object. RespostaApi<T> wraps any of these payloads with
 * a success flag, alerts and a message. The classes share no state and hold no logic, so the
 * attribute names and null-handling settings are the whole contract: renaming a JsonProperty
 * string breaks the mapping in both directions.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace 꽒
{
    /// <summary>
    /// Salary floor tied to a clause through ClausulaId; a JSON object missing a field leaves that
    /// field at its default, so Valor becomes 0 and ClausulaId becomes 0 rather than failing.
    /// </summary>
    public class PisoSalarial
    {
        private int _id;
        private string _descricao;
        private decimal _valor;
        private string _observacao;
        private int _clausulaId;
        private DateTime? _dataAplicacao;

        [JsonProperty("id")] public int Id { get => _id; set => _id = value; }

        [JsonProperty("descricao")] public string Descricao { get => _descricao; set => _descricao = value; }

        [JsonProperty("valor")] public decimal Valor { get => _valor; set => _valor = value; }

        [JsonProperty("observacao")] public string Observacao { get => _observacao; set => _observacao = value; }

        [JsonProperty("clausula_id")] public int ClausulaId { get => _clausulaId; set => _clausulaId = value; }

        /// <summary>
        /// Nullable, so an absent or null data_aplicacao stays null instead of becoming
        /// DateTime.MinValue; a null value is still written out as null because no
        /// NullValueHandling is set here.
        /// </summary>
        [JsonProperty("data_aplicacao")] public DateTime? DataAplicacao { get => _dataAplicacao; set => _dataAplicacao = value; }
    }

    /// <summary>
    /// Salary adjustment rule for a clause, serialized with the same snake_case convention as
    /// PisoSalarial.
    /// </summary>
    public class ReajusteSalarial
    {
        private int _id;
        private string _tipoReajuste;
        private decimal _valor;
        private decimal? _faixaSalarialInicial;
        private decimal? _faixaSalarialFinal;
        private DateTime? _dataAplicacao;
        private string _observacao;
        private int _clausulaId;
        private bool _reajusteBase;
        private int _proporcional;

        [JsonProperty("id")] public int Id { get => _id; set => _id = value; }

        [JsonProperty("tipo_reajuste")] public string TipoReajuste { get => _tipoReajuste; set => _tipoReajuste = value; }

        [JsonProperty("valor")] public decimal Valor { get => _valor; set => _valor = value; }

        /// <summary>
        /// Both range bounds are nullable and set independently, so either end may be open; nothing
        /// here checks that the start is below the end.
        /// </summary>
        [JsonProperty("faixa_salarial_inicial")] public decimal? FaixaSalarialInicial { get => _faixaSalarialInicial; set => _faixaSalarialInicial = value; }

        [JsonProperty("faixa_salarial_final")] public decimal? FaixaSalarialFinal { get => _faixaSalarialFinal; set => _faixaSalarialFinal = value; }

        [JsonProperty("data_aplicacao")] public DateTime? DataAplicacao { get => _dataAplicacao; set => _dataAplicacao = value; }

        [JsonProperty("observacao")] public string Observacao { get => _observacao; set => _observacao = value; }

        [JsonProperty("clausula_id")] public int ClausulaId { get => _clausulaId; set => _clausulaId = value; }

        [JsonProperty("reajuste_base")] public bool ReajusteBase { get => _reajusteBase; set => _reajusteBase = value; }

        /// <summary>
        /// Declared as int, not bool, so the JSON value must be a number; its meaning beyond that
        /// is not defined in this class.
        /// </summary>
        [JsonProperty("proporcional")] public int Proporcional { get => _proporcional; set => _proporcional = value; }
    }

    /// <summary>
    /// Container for every clause type of one agreement, each held in its own list under its own
    /// JSON key.
    /// </summary>
    public class ClausulasConvencao
    {
        private List<PisoSalarial> _pisosSalariais;
        private List<ReajusteSalarial> _reajustesSalariais;
        private List<ClausulaAuxilioAlimentacao> _auxilioAlimentacao;
        private List<ClausulaAuxilioCreche> _auxilioCreche;
        private List<ClausulaQuebraCaixa> _quebraCaixa;
        private List<ClausulaSeguroVida> _seguroVida;
        private List<ClausulaHoraExtra> _horaExtra;

        [JsonProperty("pisos_salariais")]
        public List<PisoSalarial> PisosSalariais
        {
            get => _pisosSalariais;
            set => _pisosSalariais = value;
        }

        [JsonProperty("reajustes_salariais")]
        public List<ReajusteSalarial> ReajustesSalariais
        {
            get => _reajustesSalariais;
            set => _reajustesSalariais = value;
        }

        [JsonProperty("auxilio_alimentacao")]
        public List<ClausulaAuxilioAlimentacao> AuxilioAlimentacao
        {
            get => _auxilioAlimentacao;
            set => _auxilioAlimentacao = value;
        }

        [JsonProperty("auxilio_creche")]
        public List<ClausulaAuxilioCreche> AuxilioCreche
        {
            get => _auxilioCreche;
            set => _auxilioCreche = value;
        }

        [JsonProperty("quebra_caixa")]
        public List<ClausulaQuebraCaixa> QuebraCaixa
        {
            get => _quebraCaixa;
            set => _quebraCaixa = value;
        }

        [JsonProperty("seguro_vida")]
        public List<ClausulaSeguroVida> SeguroVida
        {
            get => _seguroVida;
            set => _seguroVida = value;
        }

        [JsonProperty("hora_extra")]
        public List<ClausulaHoraExtra> HoraExtra
        {
            get => _horaExtra;
            set => _horaExtra = value;
        }

        /// <summary>
        /// Starting every list empty means a freshly built instance serializes as empty arrays, not
        /// nulls, and callers can Add without a null check; a JSON payload that sends null for a
        /// key still replaces its list with null.
        /// </summary>
        public ClausulasConvencao()
        {
            PisosSalariais = new List<PisoSalarial> { };
            ReajustesSalariais = new List<ReajusteSalarial> { };
            AuxilioAlimentacao = new List<ClausulaAuxilioAlimentacao> { };
            AuxilioCreche = new List<ClausulaAuxilioCreche> { };
            QuebraCaixa = new List<ClausulaQuebraCaixa> { };
            SeguroVida = new List<ClausulaSeguroVida> { };
            HoraExtra = new List<ClausulaHoraExtra> { };
        }
    }

    /// <summary>
    /// Generic response envelope; T is the payload type, for example ClausulasConvencao or a list
    /// of EmpresaCnpj.
    /// </summary>
    public class RespostaApi<T>
    {
        private bool _success;
        private T _data;
        private List<object> _alertas;
        private string _message;

        /// <summary>
        /// With DefaultValue(false) and DefaultValueHandling.Ignore, a false Success is left out of
        /// the output; on reading, a missing success key leaves the property at false.
        /// </summary>
        [JsonProperty("success", DefaultValueHandling = DefaultValueHandling.Ignore), System.ComponentModel.DefaultValue(false)]
        public bool Success
        {
            get => _success;
            set => _success = value;
        }

        /// <summary>
        /// Always written, even when null, since no null handling is set for it.
        /// </summary>
        [JsonProperty("data")]
        public T Data
        {
            get => _data;
            set => _data = value;
        }

        /// <summary>
        /// Omitted from the JSON when null; items are untyped objects, so each alert arrives as
        /// whatever structure Newtonsoft builds for it.
        /// </summary>
        [JsonProperty("alertas", NullValueHandling = NullValueHandling.Ignore)]
        public List<object> Alertas
        {
            get => _alertas;
            set => _alertas = value;
        }

        /// <summary>
        /// Omitted when null, the same as Alertas.
        /// </summary>
        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message
        {
            get => _message;
            set => _message = value;
        }
    }

    /// <summary>
    /// Pairs a CNPJ string with its company name; the CNPJ is kept exactly as received, with no
    /// formatting or validation.
    /// </summary>
    public class EmpresaCnpj
    {
        private string _cnpj;
        private string _razaoSocial;

        [JsonProperty("cnpj")]
        public string Cnpj
        {
            get => _cnpj;
            set => _cnpj = value;
        }

        [JsonProperty("razao_social")]
        public string RazaoSocial
        {
            get => _razaoSocial;
            set => _razaoSocial = value;
        }
    }

    /// <summary>
    /// Has no JsonProperty attributes, so Newtonsoft uses the property names Nome, Descricao and
    /// Codigo as they are.
    /// </summary>
    public class DadosRegistro
    {
        public string Nome { get => _nome; set => _nome = value; }
        public string Descricao { get => _descricao; set => _descricao = value; }
        public int Codigo { get => _codigo; set => _codigo = value; }

        private string _nome;
        private string _descricao;
        private int _codigo;
    }

    /// <summary>
    /// Only the client id, instrument id and CNPJ go through JSON; all the other fields are filled
    /// and read locally.
    /// </summary>
    public class InstrumentoCliente
    {
        private string _clienteId;
        private string _instrumentoId;
        private string _cnpj;

        private int _codigoEmpresa;
        private string _nomeEmpresa;
        private int _codigoInstrumento;
        private string _situacao;
        private string _mensagem;
        private DateTime _dataCadastro;

        [JsonProperty("cliente_id")] public string ClienteId { get => _clienteId; set => _clienteId = value; }

        [JsonProperty("instrumento_id")] public string InstrumentoId { get => _instrumentoId; set => _instrumentoId = value; }

        [JsonProperty("cnpj")] public string Cnpj { get => _cnpj; set => _cnpj = value; }

        /// <summary>
        /// JsonIgnore keeps these values out of both serialization and deserialization, so a JSON
        /// payload can never set them.
        /// </summary>
        [JsonIgnore] public int CodigoEmpresa { get => _codigoEmpresa; set => _codigoEmpresa = value; }
        [JsonIgnore] public string NomeEmpresa { get => _nomeEmpresa; set => _nomeEmpresa = value; }
        [JsonIgnore] public int CodigoInstrumento { get => _codigoInstrumento; set => _codigoInstrumento = value; }
        [JsonIgnore] public string Situacao { get => _situacao; set => _situacao = value; }
        [JsonIgnore] public string Mensagem { get => _mensagem; set => _mensagem = value; }
        /// <summary>
        /// A non-nullable DateTime, so an instance that is never assigned holds DateTime.MinValue.
        /// </summary>
        [JsonIgnore] public DateTime DataCadastro { get => _dataCadastro; set => _dataCadastro = value; }
    }
}
