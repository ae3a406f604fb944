/*
 * Maps the table BETHADBA.GEONVIO_DADOS_SESSAO_COMPANY through column attributes: a numeric CHAVE
 * primary key, a nullable company Guid and nullable module flags.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.AtendimentoOnvio.Banco
{
	[DbTable("BETHADBA.GEONVIO_DADOS_SESSAO_COMPANY")]
    public class DadosSessaoCompanyDao : atendimento.Solbenor.Contabil.Database.BaseDao<DadosSessaoCompanyDao>
    {
		[DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
		public int chave { get; set; }

		[DbColumn(DbType.Guid, "COMPANY_ID")]
		public Nullable<Guid> companyId { get; set; }

        /// <summary>
        /// The module flags are stored in Number columns but exposed as nullable booleans, so a
        /// NULL column stays unknown instead of false.
        /// </summary>
        [DbColumn(DbType.Number, "POSSUI_MODULO_CUSTOS")]
        public Nullable<Boolean> possuiModuloCustos { get; set; }

        [DbColumn(DbType.Number, "POSSUI_MODULO_PORTAL_EMPREGADO")]
        public Nullable<Boolean> possuiModuloPortalEmpregado { get; set; }

        [DbColumn(DbType.Number, "POSSUI_MODULO_DRANENEX_PROCESSOS")]
        public Nullable<Boolean> possuiModuloDranenexProcessos { get; set; }

        [DbColumn(DbType.Number, "POSSUI_MODULO_CHAT")]
        public Nullable<Boolean> possuiModuloChat { get; set; }
    }
}
