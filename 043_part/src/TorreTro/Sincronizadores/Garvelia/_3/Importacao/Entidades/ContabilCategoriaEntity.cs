using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace TorreTro.Sincronizadores.Garvelia._3.Importacao.Entidades
{
    // Inside the namespace, so DbTable/DbColumn and DbEntity bind to 꽷's (the attributes DbEntity
    // reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    /// <summary>
    /// One category per company and service GUID. The key is the pair CODI_EMP and GARVELIA_GUID.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_CATEGORIA")]
    public class ContabilCategoriaEntity : DbEntity<ContabilCategoriaEntity>
    {
        #region Propriedades

        private int cCodigoEmpresa;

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

        /// <summary>
        /// Null marks a root category, and any other value points to another category's
        /// GuidGarvelia.
        /// </summary>
        private System.Guid? cGuidParentGarvelia;

        [DbColumn(DbType.String, "GARVELIA_PARENT_GUID")]
        public System.Guid? GuidParentGarvelia
        {
            get { return cGuidParentGarvelia; }
            set { cGuidParentGarvelia = value; }
        }

        private ContabilCategoryType cTipo;

        [DbColumn(DbType.Number, "TIPO")]
        public ContabilCategoryType Tipo
        {
            get { return cTipo; }
            set { cTipo = value; }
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
        /// correcaoCase picks the base insert variant that handles case-sensitive names. The
        /// argument names the target for both variants and has to stay the same across them.
        /// </summary>
        public override string GerarSql(bool correcaoCase = false)
        {
            if (!correcaoCase)
            {
                return InserirRegistro("categoria");
            }
            else
            {
                return InserirRegistroCorrecaoCaseSensitive("categoria");
            }
        }

        #endregion
    }
}
