/*
 * Maps a row of BETHADBA.EFGARVELIA_ITEM_SERVICO to a company code, an item code and a
 * description. GerarSql passes "item_servico" to one of two DbEntity methods, chosen by its flag.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace TorreTro.Sincronizadores.Garvelia._3.Importacao.Entidades
{
    // Inside the namespace, so DbTable/DbColumn and DbEntity bind to 꽷's (the attributes DbEntity
    // reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    [DbTable("BETHADBA.EFGARVELIA_ITEM_SERVICO")]
    public class ContabilItemServicoEntity : DbEntity<ContabilItemServicoEntity>
    {
        #region Propriedades

        private int cCodigoEmpresa;

        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa
        {
            get { return cCodigoEmpresa; }
            set { cCodigoEmpresa = value; }
        }

        private string cCodigo;

        /// <summary>
        /// Codigo carries no key flag, so by these attributes CODI_EMP alone is the primary key.
        /// </summary>
        [DbColumn(DbType.String, "CODIGO")]
        public string Codigo
        {
            get { return cCodigo; }
            set { cCodigo = value; }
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

        public override string GerarSql(bool correcaoCase = false)
        {
            if (!correcaoCase)
            {
                // The base. prefix calls DbEntity's InserirRegistro directly, past any override a
                // subclass might add, while the other branch makes an ordinary call.
                return base.InserirRegistro("item_servico");
            }
            else
            {
                return InserirRegistroCorrecaoCaseSensitive("item_servico");
            }
        }

        #endregion
    }
}
