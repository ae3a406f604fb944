/*
 * Maps rows of BETHADBA.EFGARVELIA_NATUREZA_OPERACAO, where CODI_EMP is the only column marked as
 * key. Inserts go through the stored procedure DSDBA.FG_INSERE_EFGARVELIA_NATUREZA_OPERACAO.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_NATUREZA_OPERACAO.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_NATUREZA_OPERACAO")]
    public class GarveLiaNaturezaOperacaoDao : BaseDao<GarveLiaNaturezaOperacaoDao>
    {
        /// <summary>
        /// Propriedade Código de Empresa.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa { get; set; }

        /// <summary>
        /// Propriedade Descricao.
        /// </summary>
        [DbColumn(DbType.String, "DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// Only CODI_EMP and DESCRICAO go to the procedure, named as in the DbColumn attributes
        /// above.
        /// </summary>
        public override string GetInsertSQL()
        {
            return ReplaceColumnsWithValue("CALL DSDBA.FG_INSERE_EFGARVELIA_NATUREZA_OPERACAO([CODI_EMP], [DESCRICAO]);");
        }
    }
}
