namespace ServicoAtendimento
{
    // DbTable/DbColumn and DbEntity are 꽷's (the attributes DbEntity reads).
    using 꽷;
    using DbProperty = atendimento.Solbenor.Contabil.Database.Attributes.DbProperty;
    using DbType = atendimento.Solbenor.Contabil.Database.Attributes.DbType;
    using StatusLimpezaDados = atendimento.AtendimentoOnvio.PortalEmpregado.Banco.StatusLimpezaDados;

    /// <summary>
    /// Row with Chave 1 holds the service-wide purge state read and written by
    /// LimpezaDadosExclusao.
    /// </summary>
    [DbTable("BETHADBA.FOPORTAL_EMPREGADO")]
    public class PortalEmpregado : DbEntity<PortalEmpregado>
    {
        private int _chave;

        /// <summary>
        /// Chave identificadora
        /// </summary>
        [DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        public int Chave
        {
            get { return _chave; }
            set { _chave = value; }
        }

        /// <summary>
        /// Nullable because the column may be empty; null never equals ExecutarLimpeza, so no purge
        /// starts until the status is set.
        /// </summary>
        private StatusLimpezaDados? _statusLimpeza;

        /// <summary>
        /// Status de limpeza dos dados excluídos
        /// </summary>
        [DbColumn(DbType.Number, "STATUS_LIMPEZA_DADOS")]
        public StatusLimpezaDados? StatusLimpeza
        {
            get { return _statusLimpeza; }
            set { _statusLimpeza = value; }
        }

        /// <summary>
        /// Null means no purge has been recorded yet, which is one condition for flagging a purge.
        /// </summary>
        private System.DateTime? _dataUltimaLimpeza;

        /// <summary>
        /// Data do sistema em que a última limpeza de dados foi realizada
        /// </summary>
        [DbColumn(DbType.Date, "DATA_ULTIMA_LIMPEZA")]
        public System.DateTime? DataUltimaLimpeza
        {
            get { return _dataUltimaLimpeza; }
            set { _dataUltimaLimpeza = value; }
        }
    }
}
