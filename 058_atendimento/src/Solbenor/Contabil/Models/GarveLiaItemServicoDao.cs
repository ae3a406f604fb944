using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_ITEM_SERVICO.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_ITEM_SERVICO")]
    public class GarveLiaItemServicoDao : BaseDao<GarveLiaItemServicoDao>
    {
        /// <summary>
        /// Propriedade Código de Empresa.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa { get; set; }

        /// <summary>
        /// Propriedade Código.
        /// </summary>
        [DbColumn(DbType.String, "CODIGO", Property = DbProperty.PrimaryKey)]
        public string Codigo { get; set; }

        /// <summary>
        /// Propriedade Descricao.
        /// </summary>
        [DbColumn(DbType.String, "DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// Insert goes through the stored procedure; CODI_EMP and CODIGO together give the row
        /// identity.
        /// </summary>
        public override string GetInsertSQL()
        {
            // Placeholder order must match the procedure's parameters.
            return ReplaceColumnsWithValue("CALL DSDBA.FG_INSERE_EFGARVELIA_ITEM_SERVICO([CODI_EMP], [CODIGO], [DESCRICAO]);");
        }
    }
}
