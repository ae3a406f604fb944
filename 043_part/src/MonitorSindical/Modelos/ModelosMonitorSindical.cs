/*
 * Defines the data shapes exchanged with a union-monitoring service and the exceptions raised
 * around it. Most classes are plain holders whose public properties carry Newtonsoft.Json
 * JsonProperty names, so snake_case JSON keys such as clausula_id map onto them when reading and
 * are written back under the same names. The clause detail types (benefit, adjustment, working
 * hours, additional, insurance) each carry a ClausulaId next to their own Id. InformacaoProduto is
 * shaped for XmlSerializer through System.Xml attributes instead. Several values sit behind
 * Obter/Definir methods rather than properties, which keeps them out of either library's default
 * serialization, so they move only through code that calls those methods.
 */
using Newtonsoft.Json;
using System;

namespace MonitorSindical.Modelos
{
    /// <summary>
    /// Offers only a message constructor, so it cannot carry an inner exception, unlike the request
    /// exception below.
    /// </summary>
    public class MonitorSindicalException : Exception
    {
        public MonitorSindicalException(string mensagem)
            : base(mensagem)
        {
        }
    }
    /// <summary>
    /// Has the three usual exception constructors; the two-argument form keeps the causing
    /// exception in InnerException, so its type and stack trace stay available to whoever catches
    /// this one.
    /// </summary>
    public class MonitorSindicalRequisicaoException : Exception
    {
        public MonitorSindicalRequisicaoException() { }
        public MonitorSindicalRequisicaoException(string mensagem) : base(mensagem) { }
        public MonitorSindicalRequisicaoException(string mensagem, Exception excecaoInterna) : base(mensagem, excecaoInterna) { }
    }
    /// <summary>
    /// Benefit detail of a clause, filled from JSON. Amounts and flags are nullable (decimal?,
    /// bool?), so a missing or null JSON value stays null and can be told apart from an explicit 0
    /// or false. Id and ClausulaId are plain int: a missing key leaves them at 0, and a JSON null
    /// for them makes Newtonsoft.Json throw while converting.
    /// </summary>
    public class BeneficioClausula
    {
        private int id;
        private string tipo;
        private string aplicacao;
        private decimal? valor;
        private bool? desconto;
        /// <summary>
        /// Independent of the desconto flag; the JSON sets each on its own, so a true flag with a
        /// null amount, or an amount with a false flag, can both occur.
        /// </summary>
        private decimal? descontoAuxilio;
        private string tipoDesconto;
        private string observacao;
        private bool? podeSubstituir;
        private int clausulaId;
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [JsonProperty("tipo")]
        public string Tipo
        {
            get
            {
                return tipo;
            }
            set
            {
                tipo = value;
            }
        }
        [JsonProperty("aplicacao")]
        public string Aplicacao
        {
            get
            {
                return aplicacao;
            }
            set
            {
                aplicacao = value;
            }
        }
        [JsonProperty("valor")]
        public decimal? Valor
        {
            get
            {
                return valor;
            }
            set
            {
                valor = value;
            }
        }
        /// <summary>
        /// Three states: true, false, or null when the payload omits the key or sends null.
        /// </summary>
        [JsonProperty("desconto")]
        public bool? Desconto
        {
            get
            {
                return desconto;
            }
            set
            {
                desconto = value;
            }
        }
        /// <summary>
        /// The JSON key has an underscore, desconto_auxilio; the property can be renamed freely,
        /// but changing this string stops the value from mapping.
        /// </summary>
        [JsonProperty("desconto_auxilio")]
        public decimal? DescontoAuxilio
        {
            get
            {
                return descontoAuxilio;
            }
            set
            {
                descontoAuxilio = value;
            }
        }
        [JsonProperty("tipo_desconto")]
        public string TipoDesconto
        {
            get
            {
                return tipoDesconto;
            }
            set
            {
                tipoDesconto = value;
            }
        }
        [JsonProperty("observacao")]
        public string Observacao
        {
            get
            {
                return observacao;
            }
            set
            {
                observacao = value;
            }
        }
        /// <summary>
        /// Nullable like desconto, so callers reading it need HasValue or a null-coalescing default
        /// before treating it as a yes or no.
        /// </summary>
        [JsonProperty("pode_substituir")]
        public bool? PodeSubstituir
        {
            get
            {
                return podeSubstituir;
            }
            set
            {
                podeSubstituir = value;
            }
        }
        /// <summary>
        /// Only a number here; nothing in these classes checks that a clause with this id exists.
        /// </summary>
        [JsonProperty("clausula_id")]
        public int ClausulaId
        {
            get
            {
                return clausulaId;
            }
            set
            {
                clausulaId = value;
            }
        }
    }
    /// <summary>
    /// Adjustment detail of a clause. Percentual and Valor are both nullable and set independently,
    /// so a payload may fill either, both or neither; reading .Value on a null one throws
    /// InvalidOperationException, so check HasValue first.
    /// </summary>
    public class ReajusteClausula
    {
        private int id;
        private string tipo;
        private decimal? percentual;
        private decimal? valor;
        private string baseCalculo;
        private int clausulaId;
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [JsonProperty("tipo")]
        public string Tipo
        {
            get
            {
                return tipo;
            }
            set
            {
                tipo = value;
            }
        }
        [JsonProperty("percentual")]
        public decimal? Percentual
        {
            get
            {
                return percentual;
            }
            set
            {
                percentual = value;
            }
        }
        [JsonProperty("valor")]
        public decimal? Valor
        {
            get
            {
                return valor;
            }
            set
            {
                valor = value;
            }
        }
        /// <summary>
        /// Kept as free text; no parsing or validation happens in this class.
        /// </summary>
        [JsonProperty("base_calculo")]
        public string BaseCalculo
        {
            get
            {
                return baseCalculo;
            }
            set
            {
                baseCalculo = value;
            }
        }
        [JsonProperty("clausula_id")]
        public int ClausulaId
        {
            get
            {
                return clausulaId;
            }
            set
            {
                clausulaId = value;
            }
        }
    }
    /// <summary>
    /// Working-hours detail of a clause. Hours and working days arrive as strings, so any numeric
    /// or calendar meaning is left to the caller; only the extra amount is numeric, and it is null
    /// when absent.
    /// </summary>
    public class JornadaClausula
    {
        private int id;
        private decimal? valorAdicional;
        private string jornadaTrabalho;
        private string observacao;
        private string diaTrabalho;
        private int clausulaId;
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [JsonProperty("valor_adicional")]
        public decimal? ValorAdicional
        {
            get
            {
                return valorAdicional;
            }
            set
            {
                valorAdicional = value;
            }
        }
        [JsonProperty("jornada_trabalho")]
        public string JornadaTrabalho
        {
            get
            {
                return jornadaTrabalho;
            }
            set
            {
                jornadaTrabalho = value;
            }
        }
        [JsonProperty("observacao")]
        public string Observacao
        {
            get
            {
                return observacao;
            }
            set
            {
                observacao = value;
            }
        }
        [JsonProperty("dia_trabalho")]
        public string DiaTrabalho
        {
            get
            {
                return diaTrabalho;
            }
            set
            {
                diaTrabalho = value;
            }
        }
        [JsonProperty("clausula_id")]
        public int ClausulaId
        {
            get
            {
                return clausulaId;
            }
            set
            {
                clausulaId = value;
            }
        }
    }
    /// <summary>
    /// Same member layout and JSON keys as ReajusteClausula but a separate type, so one cannot be
    /// passed where the other is expected, and a change to one payload shape needs its own edit
    /// here.
    /// </summary>
    public class AdicionalClausula
    {
        private int id;
        private string tipo;
        private decimal? percentual;
        private decimal? valor;
        private string baseCalculo;
        private int clausulaId;
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [JsonProperty("tipo")]
        public string Tipo
        {
            get
            {
                return tipo;
            }
            set
            {
                tipo = value;
            }
        }
        [JsonProperty("percentual")]
        public decimal? Percentual
        {
            get
            {
                return percentual;
            }
            set
            {
                percentual = value;
            }
        }
        [JsonProperty("valor")]
        public decimal? Valor
        {
            get
            {
                return valor;
            }
            set
            {
                valor = value;
            }
        }
        [JsonProperty("base_calculo")]
        public string BaseCalculo
        {
            get
            {
                return baseCalculo;
            }
            set
            {
                baseCalculo = value;
            }
        }
        [JsonProperty("clausula_id")]
        public int ClausulaId
        {
            get
            {
                return clausulaId;
            }
            set
            {
                clausulaId = value;
            }
        }
    }
    /// <summary>
    /// Insurance detail of a clause. ValorCobertura is null when the payload omits it, and the text
    /// fields likewise stay null rather than becoming empty strings.
    /// </summary>
    public class SeguroClausula
    {
        private int id;
        private string tipoCoberturaSeguro;
        private decimal? valorCobertura;
        private string descricaoCobertura;
        private string observacao;
        private int clausulaId;
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [JsonProperty("tipo_cobertura_seguro")]
        public string TipoCoberturaSeguro
        {
            get
            {
                return tipoCoberturaSeguro;
            }
            set
            {
                tipoCoberturaSeguro = value;
            }
        }
        [JsonProperty("valor_cobertura")]
        public decimal? ValorCobertura
        {
            get
            {
                return valorCobertura;
            }
            set
            {
                valorCobertura = value;
            }
        }
        [JsonProperty("descricao_cobertura")]
        public string DescricaoCobertura
        {
            get
            {
                return descricaoCobertura;
            }
            set
            {
                descricaoCobertura = value;
            }
        }
        [JsonProperty("observacao")]
        public string Observacao
        {
            get
            {
                return observacao;
            }
            set
            {
                observacao = value;
            }
        }
        [JsonProperty("clausula_id")]
        public int ClausulaId
        {
            get
            {
                return clausulaId;
            }
            set
            {
                clausulaId = value;
            }
        }
    }
    /// <summary>
    /// Pairs a text with a numeric code through methods only. The backing fields are private and
    /// carry no attributes, so neither Newtonsoft.Json nor XmlSerializer picks them up by default:
    /// serializing an instance leaves both out, and an instance built by deserialization starts
    /// with null text and code 0.
    /// </summary>
    public class RetornoSimples
    {
        private string texto;
        private int codigo;
        public string ObterTexto()
        {
            return texto;
        }
        public void DefinirTexto(string valor) {
            texto = valor;
        }
        public int ObterCodigo() {
            return codigo;
        }
        public void DefinirCodigo(int valor) {
            codigo = valor;
        }
    }
    /// <summary>
    /// Body sent to request monitoring, written with the keys instrumento_base, cliente_id and
    /// chave_monitoramento. InstrumentoBase is a non-nullable int, so an unset instance still sends
    /// 0 instead of leaving the key out, and unset strings are written as null under default
    /// serializer settings.
    /// </summary>
    public class MonitoramentoRequisicao
    {
        private int instrumentoBase;
        private string clienteId;
        private string chaveMonitoramento;
        [JsonProperty("instrumento_base")]
        public int InstrumentoBase
        {
            get
            {
                return instrumentoBase;
            }
            set
            {
                instrumentoBase = value;
            }
        }
        [JsonProperty("cliente_id")]
        public string ClienteId
        {
            get
            {
                return clienteId;
            }
            set
            {
                clienteId = value;
            }
        }
        [JsonProperty("chave_monitoramento")]
        public string ChaveMonitoramento
        {
            get
            {
                return chaveMonitoramento;
            }
            set
            {
                chaveMonitoramento = value;
            }
        }
    }
    /// <summary>
    /// A norm item read from JSON; it shares the titulo and resumo_norma keys with Clausula but has
    /// categoria and conteudo in place of numbering and grouping.
    /// </summary>
    public class Norma
    {
        private int id;
        private string categoria;
        private string titulo;
        private string conteudo;
        private string resumoNorma;
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [JsonProperty("categoria")]
        public string Categoria
        {
            get
            {
                return categoria;
            }
            set
            {
                categoria = value;
            }
        }
        [JsonProperty("titulo")]
        public string Titulo
        {
            get
            {
                return titulo;
            }
            set
            {
                titulo = value;
            }
        }
        [JsonProperty("conteudo")]
        public string Conteudo
        {
            get
            {
                return conteudo;
            }
            set
            {
                conteudo = value;
            }
        }
        [JsonProperty("resumo_norma")]
        public string ResumoNorma
        {
            get
            {
                return resumoNorma;
            }
            set
            {
                resumoNorma = value;
            }
        }
    }
    /// <summary>
    /// A clause read from JSON. Numero and Id come from separate keys, numero and id, and nothing
    /// here ties one to the other; a missing key leaves either at 0.
    /// </summary>
    public class Clausula
    {
        private int numero;
        private string titulo;
        private string grupo;
        private string subGrupo;
        private string redacao;
        private string resumoNorma;
        private int id;
        [JsonProperty("numero")]
        public int Numero
        {
            get
            {
                return numero;
            }
            set
            {
                numero = value;
            }
        }
        [JsonProperty("titulo")]
        public string Titulo
        {
            get
            {
                return titulo;
            }
            set
            {
                titulo = value;
            }
        }
        [JsonProperty("grupo")]
        public string Grupo
        {
            get
            {
                return grupo;
            }
            set
            {
                grupo = value;
            }
        }
        /// <summary>
        /// The JSON key is sub_grupo with an underscore, while grupo has none; both strings must
        /// match the payload exactly.
        /// </summary>
        [JsonProperty("sub_grupo")]
        public string SubGrupo
        {
            get
            {
                return subGrupo;
            }
            set
            {
                subGrupo = value;
            }
        }
        [JsonProperty("redacao")]
        public string Redacao
        {
            get
            {
                return redacao;
            }
            set
            {
                redacao = value;
            }
        }
        [JsonProperty("resumo_norma")]
        public string ResumoNorma
        {
            get
            {
                return resumoNorma;
            }
            set
            {
                resumoNorma = value;
            }
        }
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
    }
    /// <summary>
    /// Mapped for XmlSerializer rather than JSON: the root element is informacaoProduto, and three
    /// properties map to elements of the same camelCase names. XmlSerializer needs the public
    /// parameterless constructor below and handles only public read/write members, so the Guid and
    /// date kept behind methods are neither read nor written by it.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("informacaoProduto")]
    public class InformacaoProduto
    {
        private string codigoCliente;
        private bool permiteAcesso;
        private Guid identificador;
        private DateTime dataReferencia;
        private int quantidadeFranquias;
        [System.Xml.Serialization.XmlElementAttribute("codigoCliente")]
        public string CodigoCliente { 
            get
            {
                return codigoCliente;
            }
            set
            {
                codigoCliente = value;
            }
        }
        [System.Xml.Serialization.XmlElementAttribute("permiteAcesso")]
        public bool PermiteAcesso {
            get
            {
                return permiteAcesso;
            }
            set
            {
                permiteAcesso = value;
            }
        }
        /// <summary>
        /// After XML deserialization this returns Guid.Empty until DefinirIdentificador is called,
        /// since the serializer never sets the field.
        /// </summary>
        public Guid ObterIdentificador()
        {
            return identificador;
        }
        public void DefinirIdentificador(Guid valor) {
            identificador = valor;
        }
        /// <summary>
        /// Holds default(DateTime), which is DateTime.MinValue, until DefinirDataReferencia runs;
        /// XML content never reaches it.
        /// </summary>
        public DateTime ObterDataReferencia() {
            return dataReferencia;
        }
        public void DefinirDataReferencia(DateTime valor) {
            dataReferencia = valor;
        }
        [System.Xml.Serialization.XmlElementAttribute("quantidadeFranquias")]
        public int QuantidadeFranquias
        {
            get
            {
                return quantidadeFranquias;
            }
            set
            {
                quantidadeFranquias = value;
            }
        }
        /// <summary>
        /// PermiteAcesso starts true, so a document with no permiteAcesso element yields an object
        /// that allows access. XmlSerializer runs this constructor before applying the elements it
        /// finds, so an element that is present still overrides the value. Setting
        /// QuantidadeFranquias to 0 matches the int default and changes nothing.
        /// </summary>
        public InformacaoProduto() {
            PermiteAcesso = true;
            QuantidadeFranquias = 0;
        }
    }
    /// <summary>
    /// A company under monitoring. Only cliente_id and cnpj go to or come from JSON; the company
    /// and union codes, names and registration date are JsonIgnore, so after deserialization they
    /// hold 0, null or DateTime.MinValue until code fills them.
    /// </summary>
    public class EmpresaMonitorada
    {
        private string clienteId;
        private string cnpj;
        private int codigoEmpresa;
        private string nomeEmpresa;
        private int codigoSindicato;
        private string nomeSindicato;
        private DateTime dataCadastro;
        /// <summary>
        /// Typed by an enum declared in another namespace. As a private field with no attribute it
        /// is not serialized, and it holds the enum's zero value until DefinirStatus runs.
        /// </summary>
        private atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum.StatusMonitoramentoEnum status;
        [JsonProperty("cliente_id")]
        public string ClienteId
        {
            get
            {
                return clienteId;
            }
            set
            {
                clienteId = value;
            }
        }
        [JsonProperty("cnpj")]
        public string Cnpj
        {
            get
            {
                return cnpj;
            }
            set
            {
                cnpj = value;
            }
        }
        [JsonIgnore]
        public int CodigoEmpresa
        {
            get
            {
                return codigoEmpresa;
            }
            set
            {
                codigoEmpresa = value;
            }
        }
        [JsonIgnore]
        public string NomeEmpresa
        {
            get
            {
                return nomeEmpresa;
            }
            set
            {
                nomeEmpresa = value;
            }
        }
        [JsonIgnore]
        public int CodigoSindicato
        {
            get
            {
                return codigoSindicato;
            }
            set
            {
                codigoSindicato = value;
            }
        }
        [JsonIgnore]
        public string NomeSindicato
        {
            get
            {
                return nomeSindicato;
            }
            set
            {
                nomeSindicato = value;
            }
        }
        [JsonIgnore]
        public DateTime DataCadastro
        {
            get
            {
                return dataCadastro;
            }
            set
            {
                dataCadastro = value;
            }
        }
        /// <summary>
        /// Reading is public but DefinirStatus is internal, so only code in the same assembly, or
        /// in one named by InternalsVisibleTo, can change the status.
        /// </summary>
        public atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum.StatusMonitoramentoEnum ObterStatus()
        {
            return status;
        }
        internal void DefinirStatus(atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum.StatusMonitoramentoEnum valor) {
            status = valor;
        }
    }
    /// <summary>
    /// Reply envelope whose JSON keys, success and message, are English rather than Portuguese.
    /// Sucesso is a plain bool, so a reply without success reads as false and cannot be told apart
    /// from an explicit failure.
    /// </summary>
    public class RespostaApi
    {
        private bool sucesso;
        private string mensagem;
        [JsonProperty("success")]
        public bool Sucesso
        {
            get
            {
                return sucesso;
            }
            set
            {
                sucesso = value;
            }
        }
        [JsonProperty("message")]
        public string Mensagem
        {
            get
            {
                return mensagem;
            }
            set
            {
                mensagem = value;
            }
        }
    }
    /// <summary>
    /// A union entity with id, name and uf. Uf is a plain string and is not checked here for length
    /// or for known values.
    /// </summary>
    public class EntidadeSindical
    {
        private int id;
        private string nome;
        private string uf;
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [JsonProperty("nome")]
        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                nome = value;
            }
        }
        [JsonProperty("uf")]
        public string Uf
        {
            get
            {
                return uf;
            }
            set
            {
                uf = value;
            }
        }
    }
}
