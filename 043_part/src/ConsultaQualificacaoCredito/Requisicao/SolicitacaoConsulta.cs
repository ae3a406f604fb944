/*
 * Holds one consultation request: company, establishment and user codes, a Guid, a request code
 * and reference, and the customer data.
 */
using System;

namespace ConsultaQualificacaoCredito.Requisicao
{
	public class SolicitacaoConsulta
	{
		public long CodigoEmpresa { get; set; }

		public long CodigoEstabelecimento { get; set; }

		public long CodigoUsuario { get; set; }

		public Guid Identificador { get; set; }

		public long CodigoSolicitacao { get; set; }

		public string Referencia { get; set; }

		public DadosCliente Cliente { get; set; }
	}
}
