/*
 * Maps a row that links an accounting company code to an atendimento code with a status. The codes
 * are nullable, and callers read them with .Value.
 */
namespace atendimento.Solbenor.Contabil.Models
{
    using atendimento.Solbenor.Contabil.Database;
    using atendimento.Solbenor.Contabil.Database.Attributes;

    [DbTable("BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA")]
    public class AtendimentoCodigoEmpresaDao : BaseDao<AtendimentoCodigoEmpresaDao>
    {
        #region Constantes

        /// <summary>
        /// Valor do campo STATUS que a empresa está ativa
        /// </summary>
        public const int STATUS_EMPRESA_ATIVA = 1;

        #endregion
        #region Propriedades de banco de dados decoradas

        [DbColumn(DbType.Number, "CODI_EMP_CONTABIL")]
        public int? CodigoEmpresaContabil
        {
            get;
            set;
        }

        [DbColumn(DbType.Number, "CODI_SEQ_ATENDIMENTO")]
        public int? CodigoEmpresaAtendimento
        {
            get;
            set;
        }

        [DbColumn(DbType.Number, "STATUS")]
        public int Status
        {
            get;
            set;
        }

        #endregion
    }
}
