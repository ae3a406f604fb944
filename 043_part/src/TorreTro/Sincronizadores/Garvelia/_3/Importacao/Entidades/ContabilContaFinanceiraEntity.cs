/*
 * Maps a row of BETHADBA.EFGARVELIA_CONTA_FINANCEIRA to a company code, a GUID and a description,
 * with column names, types and key flags taken from the attributes. GerarSql hands the fixed label
 * "conta_financeira" to one of two DbEntity methods, picked by its flag.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace TorreTro.Sincronizadores.Garvelia._3.Importacao.Entidades
{
    // Inside the namespace, so DbTable/DbColumn and DbEntity bind to 꽷's (the attributes DbEntity
    // reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    [DbTable("BETHADBA.EFGARVELIA_CONTA_FINANCEIRA")]
    public class ContabilContaFinanceiraEntity : DbEntity<ContabilContaFinanceiraEntity>
    {
        #region Propriedades

        private int cCodigoEmpresa;

        /// <summary>
        /// Both CODI_EMP and GARVELIA_GUID carry PrimaryKey, so the key is the pair, and one
        /// company can hold many accounts told apart by GUID.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa
        {
            get { return cCodigoEmpresa; }
            set { cCodigoEmpresa = value; }
        }

        private System.Guid cGuidGarvelia;

        [DbColumn(DbType.String, "GARVELIA_GUID", Property = DbProperty.PrimaryKey)]
        public System.Guid GuidGarvelia
        {
            get { return cGuidGarvelia; }
            set { cGuidGarvelia = value; }
        }

        private string cDescricao;

        [DbColumn(DbType.String, "DESCRICAO")]
        public string Descricao
        {
            get { return cDescricao; }
            set { cDescricao = value; }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// With no argument, correcaoCase is false and the InserirRegistro branch runs.
        /// </summary>
        public override string GerarSql(bool correcaoCase = false)
        {
            if (!correcaoCase)
            {
                return InserirRegistro("conta_financeira");
            }
            else
            {
                return InserirRegistroCorrecaoCaseSensitive("conta_financeira");
            }
        }

        #endregion
    }
}
