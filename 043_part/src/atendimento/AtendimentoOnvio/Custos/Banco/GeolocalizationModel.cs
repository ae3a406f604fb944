/*
 * Declares two entities mapped by attributes onto BETHADBA tables. ClearDatabase is the keyed row
 * with the cleanup status and last cleanup date that ClearDatabaseCore reads and writes.
 * DadosSessaoCompany is a keyed row holding a company id plus nullable per-module flags stored in
 * numeric columns.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.AtendimentoOnvio.Custos.Banco
{
    // Inside the namespace, so DbTable/DbColumn bind to 꽷's (the attributes DbEntity reads).
    using 꽷;

    [DbTable("BETHADBA.HRCUSTOS_GERAL")]
    public class ClearDatabase : DbEntity<ClearDatabase>
    {
        /// <summary>
        /// ClearDatabaseCore sets this to 1 before building the select or loading a row.
        /// </summary>
        [DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        public int Id { get; set; }

        /// <summary>
        /// Nullable. Execute tests only for ExecutarLimpeza, so null or any other status takes the
        /// VerificaLiberacao branch.
        /// </summary>
        [DbColumn(DbType.Number, "STATUS_LIMPEZA_DADOS")]
        public StatusLimpezaDados? StatusLimpezaDados { get; set; }
        /// <summary>
        /// When this is null, the nullable comparison in VerificaLiberacao is false, so no release
        /// date can flag the row.
        /// </summary>
        [DbColumn(DbType.Date, "DATA_ULTIMA_LIMPEZA")]
        public DateTime? DataUltimaLimpeza { get; set; }
    }

    [DbTable("BETHADBA.GEONVIO_DADOS_SESSAO_COMPANY")]
    public class DadosSessaoCompany : DbEntity<DadosSessaoCompany>
    {
        [DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        public int Id { get; set; }

        [DbColumn(DbType.Guid, "COMPANY_ID")]
        public Guid? CompanyId { get; set; }
        /// <summary>
        /// The flags are bool? on Number columns, so each can be true, false or null.
        /// </summary>
        [DbColumn(DbType.Number, "POSSUI_MODULO_CUSTOS")]
        public bool? PossuiModuloCustos { get; set; }
        [DbColumn(DbType.Number, "POSSUI_MODULO_PORTAL_EMPREGADO")]
        public bool? PossuiModuloPortalDoEmpregado { get; set; }
        [DbColumn(DbType.Number, "POSSUI_MODULO_DRANENEX_PROCESSOS")]
        public bool? PossuiModuloACPublica { get; set; }
        [DbColumn(DbType.Number, "POSSUI_MODULO_CHAT")]
        public bool? PossuiModuloChat { get; set; }
        [DbColumn(DbType.Number, "POSSUI_MODULO_ICEBERG")]
        public bool? PossuiDominioIceberg { get; set; }
        [DbColumn(DbType.Number, "POSSUI_MODULO_CONSIGNADO")]
        public bool? PossuiModuloConsignado { get; set; }
        [DbColumn(DbType.Number, "POSSUI_LINK_PUBLICO")]
        public bool? PossuiLinkPublico { get; set; }
        [DbColumn(DbType.Number, "POSSUI_CADASTRO_EMP_BR_CLIENT")]
        public bool? PossuiCadastroEmpBrClient { get; set; }
        [DbColumn(DbType.Number, "POSSUI_CARGA_INICIAL_BR_CLIENT")]
        public bool? PossuiCargaInicialBrClient { get; set; }
        [DbColumn(DbType.Number, "POSSUI_MODULO_PORTAL_DO_CLIENTE")]
        public bool? PossuiModuloPortalDoCliente { get; set; }
    }
}
