/*
 * Maps a row of BETHADBA.EFGARVELIA_NATUREZA_OPERACAO to a company code and a description.
 * GerarSql passes "natureza_operacao" to InserirRegistro, or to
 * InserirRegistroCorrecaoCaseSensitive when correcaoCase is true.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace TorreTro.Sincronizadores.Garvelia._3.Importacao.Entidades
{
    // Inside the namespace, so DbTable/DbColumn and DbEntity bind to 꽷's (the attributes DbEntity
    // reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    [DbTable("BETHADBA.EFGARVELIA_NATUREZA_OPERACAO")]
    public class ContabilNaturezaOperacaoEntity : DbEntity<ContabilNaturezaOperacaoEntity>
    {
        #region Propriedades

        private int cCodigoEmpresa;

        /// <summary>
        /// The only key flag is on CODI_EMP, and unlike the category and account entities there is
        /// no GUID column, so a row is told apart by company alone.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa
        {
            get { return cCodigoEmpresa; }
            set { cCodigoEmpresa = value; }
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
        /// Returns whatever string the chosen base method builds; this class adds nothing to it.
        /// </summary>
        public override string GerarSql(bool correcaoCase = false)
        {
            if (!correcaoCase)
            {
                return InserirRegistro("natureza_operacao");
            }
            else
            {
                return InserirRegistroCorrecaoCaseSensitive("natureza_operacao");
            }
        }

        #endregion
    }
}
