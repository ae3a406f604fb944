/*
 * Carries a request outcome: a success flag, message, numeric code and untyped body; constructors
 * set only the flag and message, the rest via properties.
 */
namespace InternetExports452
{
	public class RetornoRequisicao
	{
		public RetornoRequisicao()
		{
		}

		public RetornoRequisicao(bool lSucesso)
		{
			this.Sucesso = lSucesso;
		}

		public RetornoRequisicao(bool lSucesso, string sMensagem)
		{
			this.Sucesso = lSucesso;
			this.Mensagem = sMensagem;
		}

		public bool Sucesso { get; set; }

		public string Mensagem { get; set; }

		public long Codigo { get; set; }

		public object Corpo { get; set; }
	}
}
