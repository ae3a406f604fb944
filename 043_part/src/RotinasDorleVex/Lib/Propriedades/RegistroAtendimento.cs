/*
 * Holds one record's values as sixteen private fields, each read and written only through its own
 * Get/Set method pair. The setters store whatever they receive without checks or conversion, and
 * no method reads or changes another field, so values can be set in any order.
 */
using System;

namespace RotinasDorleVex.Lib.Propriedades
{
	/// <summary>
	/// A fresh instance holds the language defaults until each field is set: 0 for the long fields,
	/// null for the two strings, and DateTime.MinValue for the four date fields.
	/// </summary>
	public class RegistroAtendimento
	{
		private long codigo;

		private long codigoEmpresa;

		private long codigoUsuario;

		private DateTime dataCadastro;

		private DateTime dataInicio;

		/// <summary>
		/// Nothing ties this to dataInicio, so a value earlier than dataInicio is stored as given.
		/// </summary>
		private DateTime dataFim;

		private long situacao;

		private long tipo;

		private string descricao;

		private long codigoSistema;

		private string observacao;

		private long quantidade;

		private long tentativas;

		private long prioridade;

		private DateTime dataAlteracao;

		/// <summary>
		/// Unlike the other numeric fields this one is nullable, so null stays distinguishable from
		/// an explicit 0.
		/// </summary>
		private long? codigoOrigem;

		public long GetCodigo()
		{
			return codigo;
		}

		public void SetCodigo(long value)
		{
			codigo = value;
		}

		public long GetCodigoEmpresa()
		{
			return codigoEmpresa;
		}

		public void SetCodigoEmpresa(long value)
		{
			codigoEmpresa = value;
		}

		public long GetCodigoUsuario()
		{
			return codigoUsuario;
		}

		public void SetCodigoUsuario(long value)
		{
			codigoUsuario = value;
		}

		public DateTime GetDataCadastro()
		{
			return dataCadastro;
		}

		public void SetDataCadastro(DateTime value)
		{
			dataCadastro = value;
		}

		public DateTime GetDataInicio()
		{
			return dataInicio;
		}

		public void SetDataInicio(DateTime value)
		{
			dataInicio = value;
		}

		public DateTime GetDataFim()
		{
			return dataFim;
		}

		public void SetDataFim(DateTime value)
		{
			dataFim = value;
		}

		public long GetSituacao()
		{
			return situacao;
		}

		public void SetSituacao(long value)
		{
			situacao = value;
		}

		public long GetTipo()
		{
			return tipo;
		}

		public void SetTipo(long value)
		{
			tipo = value;
		}

		public string GetDescricao()
		{
			return descricao;
		}

		public void SetDescricao(string value)
		{
			descricao = value;
		}

		public long GetCodigoSistema()
		{
			return codigoSistema;
		}

		public void SetCodigoSistema(long value)
		{
			codigoSistema = value;
		}

		public string GetObservacao()
		{
			return observacao;
		}

		public void SetObservacao(string value)
		{
			observacao = value;
		}

		public long GetQuantidade()
		{
			return quantidade;
		}

		public void SetQuantidade(long value)
		{
			quantidade = value;
		}

		public long GetTentativas()
		{
			return tentativas;
		}

		public void SetTentativas(long value)
		{
			tentativas = value;
		}

		public long GetPrioridade()
		{
			return prioridade;
		}

		public void SetPrioridade(long value)
		{
			prioridade = value;
		}

		public DateTime GetDataAlteracao()
		{
			return dataAlteracao;
		}

		public void SetDataAlteracao(DateTime value)
		{
			dataAlteracao = value;
		}

		public long? GetCodigoOrigem()
		{
			return codigoOrigem;
		}

		/// <summary>
		/// Passing null clears the value, and GetCodigoOrigem then returns null rather than 0.
		/// </summary>
		public void SetCodigoOrigem(long? value)
		{
			codigoOrigem = value;
		}
	}
}
