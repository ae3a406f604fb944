/*
 * Maps rows of BETHADBA.EFGARVELIA_CATEGORIA onto properties through DbColumn attributes, with
 * CODI_EMP and GARVELIA_GUID both marked as primary key. Inserts go through the stored procedure
 * DSDBA.FG_INSERE_EFGARVELIA_CATEGORIA instead of the base SQL. The template passes to BaseDao's
 * ReplaceColumnsWithValue with bracketed placeholders named after the DbColumn names.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFGARVELIA_CATEGORIA.
    /// </summary>
    [DbTable("BETHADBA.EFGARVELIA_CATEGORIA")]
    public class GarveLiaCategoriaDao : BaseDao<GarveLiaCategoriaDao>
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
        /// Propriedade GarveLia Parent Guid.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_PARENT_GUID")]
        public Guid? GarveLiaParentGuid { get; set; }

        /// <summary>
        /// Propriedade Tipo.
        /// </summary>
        [DbColumn(DbType.Number, "TIPO")]
        public ContabilCategoryType Tipo { get; set; }

        /// <summary>
        /// Propriedade Descricao.
        /// </summary>
        [DbColumn(DbType.String, "DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// The placeholders follow the DbColumn names in this order: CODI_EMP, GARVELIA_GUID,
        /// GARVELIA_PARENT_GUID, TIPO, DESCRICAO. Renaming a column attribute means editing this
        /// template as well.
        /// </summary>
        public override string GetInsertSQL()
        {
            return ReplaceColumnsWithValue("CALL DSDBA.FG_INSERE_EFGARVELIA_CATEGORIA([CODI_EMP], [GARVELIA_GUID], [GARVELIA_PARENT_GUID], [TIPO], [DESCRICAO]);");
        }
    }
}
