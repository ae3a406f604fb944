/*
 * Defines a second message with the same four header keys as MensagemFolha (noSerie, idEmpresa,
 * idSistema, idModulo) and its own set of nested sections, mapped by Newtonsoft.Json through the
 * JsonProperty keys. The small classes defined after it hold plain scalars, and nothing here
 * validates or computes values.
 */
namespace 꾈
{
	using Newtonsoft.Json;
	using System.Collections.Generic;

	/// <summary>
	/// Every section is an independent field, so a section missing from the JSON stays null. The
	/// two lists are not created empty.
	/// </summary>
	public class MensagemHonorarios
	{
		private string noSerie;
		private int idEmpresa;
		private int idSistema;
		private int idModulo;
		private ParametrosHonorarios parametros;
		private DadosClientes clientes;
		private DadosFaturamento faturamento;
		private 꾈꾇 boletos;
		private 꾈꽴 documentoCobranca;
		/// <summary>
		/// Repeated entries in these lists arrive as separate elements in JSON array order, with no
		/// deduplication.
		/// </summary>
		private List<꾈꾕> nfse;
		private List<꾈꽬> importacaoBoletosRecebidos;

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
		public ParametrosHonorarios Parametros
		{
			get => parametros;
			set => parametros = value;
		}

		[JsonProperty("clientes")]
		public DadosClientes Clientes
		{
			get => clientes;
			set => clientes = value;
		}

		[JsonProperty("faturamento")]
		public DadosFaturamento Faturamento
		{
			get => faturamento;
			set => faturamento = value;
		}

		[JsonProperty("boletos")]
		public 꾈꾇 Boletos
		{
			get => boletos;
			set => boletos = value;
		}

		[JsonProperty("documentoCobranca")]
		public 꾈꽴 DocumentoCobranca
		{
			get => documentoCobranca;
			set => documentoCobranca = value;
		}

		[JsonProperty("nfse")]
		public List<꾈꾕> Nfse
		{
			get => nfse;
			set => nfse = value;
		}

		[JsonProperty("importacaoBoletosRecebidos")]
		public List<꾈꽬> ImportacaoBoletosRecebidos
		{
			get => importacaoBoletosRecebidos;
			set => importacaoBoletosRecebidos = value;
		}
	}

	/// <summary>
	/// Preenchido is a bool auto-property here, while ParametrosFolha keeps the same key as a
	/// string. A missing key therefore reads as false.
	/// </summary>
	public class ParametrosHonorarios
	{
		[JsonProperty("preenchido")]
		public bool Preenchido { get; set; }
	}

	public class DadosClientes
	{
		private int quantidadeCliente;

		[JsonProperty("quantidadeCliente")]
		public int QuantidadeCliente
		{
			get => quantidadeCliente;
			set => quantidadeCliente = value;
		}
	}

	/// <summary>
	/// The contract count and the last invoiced period are independent values. Neither is derived
	/// from or checked against the other.
	/// </summary>
	public class DadosFaturamento
	{
		private int quantidadeContratosFaturados;
		private string ultimaCompetenciaFaturada;

		[JsonProperty("quantidadeContratosFaturados")]
		public int QuantidadeContratosFaturados
		{
			get => quantidadeContratosFaturados;
			set => quantidadeContratosFaturados = value;
		}

		[JsonProperty("ultimaCompetenciaFaturada")]
		public string UltimaCompetenciaFaturada
		{
			get => ultimaCompetenciaFaturada;
			set => ultimaCompetenciaFaturada = value;
		}
	}
}
