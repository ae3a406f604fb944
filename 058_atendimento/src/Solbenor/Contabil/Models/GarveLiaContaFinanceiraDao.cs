/*
 * Maps rows of BETHADBA.EFGARVELIA_CONTA_FINANCEIRA, keyed by company and GUID, onto properties
 * through DbColumn attributes. Inserts call the stored procedure
 * DSDBA.FG_INSERE_EFGARVELIA_CONTA_FINANCEIRA through BaseDao's ReplaceColumnsWithValue.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_CONTA_FINANCEIRA.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_CONTA_FINANCEIRA")]
    public class GarveLiaContaFinanceiraDao : BaseDao<GarveLiaContaFinanceiraDao>
    {
        /// <summary>
        /// Propriedade Código de Empresa.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa { get; set; }

        /// <summary>
        /// Propriedade GarveLia Guid.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_GUID", Property = DbProperty.PrimaryKey)]
        public Guid GarveLiaGuid { get; set; }

        /// <summary>
        /// Propriedade Descricao.
        /// </summary>
        [DbColumn(DbType.String, "DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// The three placeholders reuse the DbColumn names CODI_EMP, GARVELIA_GUID and DESCRICAO,
        /// so any rename must be made in both places.
        /// </summary>
        public override string GetInsertSQL()
        {
            return ReplaceColumnsWithValue("CALL DSDBA.FG_INSERE_EFGARVELIA_CONTA_FINANCEIRA([CODI_EMP], [GARVELIA_GUID], [DESCRICAO]);");
        }
    }
}
