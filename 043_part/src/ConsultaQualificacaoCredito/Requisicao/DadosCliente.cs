/*
 * Carries customer fields that are serialized to JSON under English property names. Email and
 * phone are normalized as they are assigned: a value that fails the checks is stored as an empty
 * string rather than rejected.
 */
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using Constantes = atendimento.Platform.Constantes;

namespace ConsultaQualificacaoCredito.Requisicao
{
	public class DadosCliente
	{
		[JsonProperty("nationalIdentity")]
		public string IdentidadeNacional
		{
			get
			{
				return this.identidadeNacional;
			}
			set
			{
				this.identidadeNacional = value;
			}
		}

		[JsonProperty("name")]
		public string Nome
		{
			get
			{
				return this.nome;
			}
			set
			{
				this.nome = value;
			}
		}

		[JsonProperty("email")]
		public string Email
		{
			get
			{
				return this.email;
			}
			set
			{
				this.DefinirEmail(value);
			}
		}

		[JsonProperty("phone")]
		public string Telefone
		{
			get
			{
				return this.telefone;
			}
			set
			{
				this.DefinirTelefone(value);
			}
		}

		[JsonProperty("birthDate")]
		public string DataNascimento
		{
			get
			{
				return this.dataNascimento;
			}
			set
			{
				this.dataNascimento = value;
			}
		}

		private void DefinirEmail(string valor)
		{
			// A null value ends up empty, either here or below when Regex.IsMatch throws on null
			// and the catch clears the field.
			string text = (valor ?? string.Empty).Trim();
			bool flag = text.EndsWith(Constantes.QC_CREF_DOMINIORECEITA);
			if (flag)
			{
				this.email = string.Empty;
				return;
			}
			try
			{
				// The first pattern is tested on the untrimmed input, and a match rejects the
				// value. Only after that is the trimmed text kept, and only if it matches the
				// second pattern.
				bool flag2 = !Regex.IsMatch(valor, Constantes.QC_CREF_REGEXEMAILNOSPACE);
				if (flag2)
				{
					bool flag3 = Regex.IsMatch(text, Constantes.QC_CREF_REGEXMAIL);
					if (flag3)
					{
						this.email = text;
					}
					else
					{
						this.email = string.Empty;
					}
				}
				else
				{
					this.email = string.Empty;
				}
			}
			catch
			{
				this.email = string.Empty;
			}
		}

		private void DefinirTelefone(string valor)
		{
			bool flag = string.IsNullOrEmpty(valor);
			if (flag)
			{
				this.telefone = string.Empty;
			}
			else
			{
				// One leading separator character is dropped before counting. A 12-character value
				// that starts with it becomes 11 characters and is kept, while a 9-character value
				// is cleared.
				string text = (valor[0].ToString().Equals(Constantes.Separador_Traço)) ? valor.Substring(1) : valor;
				int length = text.Length;
				// The length is measured before Trim, so surrounding spaces count toward the 10 to
				// 11 limit.
				bool flag2 = length < 10 || length > 11;
				if (flag2)
				{
					this.telefone = string.Empty;
				}
				else
				{
					this.telefone = text.Trim();
				}
			}
		}

		private string email;

		private string telefone;

		private string identidadeNacional;

		private string nome;

		private string dataNascimento;
	}
}
