/*
 * Maps the office data table; its only mapped column is the client code, the primary key, wrapped
 * in DbColumn<int>.
 */
namespace atendimento.Solbenor.Contabil.Models
{
    using atendimento.Solbenor.Contabil.Database;
    using atendimento.Solbenor.Contabil.Database.Attributes;

    [DbTable("BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO")]
    public class AtendimentoEscritorioDao : BaseDao<AtendimentoEscritorioDao>
    {
        #region Propriedades de banco de dados decoradas

        [DbColumn(DbType.Number, "CODIGO_CLIENTE", Property = DbProperty.PrimaryKey)]
        public DbColumn<int> CodigoCliente
        {
            get;
            set;
        }

        #endregion
    }
}
