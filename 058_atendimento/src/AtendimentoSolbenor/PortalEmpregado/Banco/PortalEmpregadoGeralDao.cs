/*
 * Maps BETHADBA.FOPORTAL_EMPREGADO through the DbTable and DbColumn attributes so that BaseDao can
 * build SQL and read rows into these properties. ControlePortalEmpregado reads and updates the row
 * with chave 1, and uses the nullable status and last-cleanup date to decide when a data cleanup
 * runs.
 */
using System;
using atendimento.AtendimentoOnvio.PortalEmpregado.Banco;
using PortalEmpregado = atendimento.AtendimentoSolbenor.PortalEmpregado;

namespace atendimento.AtendimentoSolbenor.PortalEmpregado.Banco {
	using atendimento.Solbenor.Contabil;
	using atendimento.Solbenor.Contabil.Database;
	using atendimento.Solbenor.Contabil.Database.Attributes;
	
	/**
	 * Portal Empregado: dados gerais
	 */
	[DbTable("BETHADBA.FOPORTAL_EMPREGADO")]
	public class PortalEmpregadoGeralDao : BaseDao<PortalEmpregadoGeralDao>
	{
		public PortalEmpregadoGeralDao() { }
		
		[DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
		public int chave { get; set; }
		
		[DbColumn(DbType.Number, "STATUS_LIMPEZA_DADOS")]
		public StatusLimpezaDados? statusLimpezaDados { get; set; }
		
		[DbColumn(DbType.Date, "DATA_ULTIMA_LIMPEZA")]
		public DateTime? dataUltimaLimpeza { get; set; }
	}
}
