/*
 * Maps the company table's code, the primary key, and its GUID. The Guid column type makes the
 * GUID render as a 0x hex literal in predicates.
 */
namespace atendimento.Solbenor.Contabil.Models
{
    using atendimento.Solbenor.Contabil.Database;
    using atendimento.Solbenor.Contabil.Database.Attributes;
    using System;

    [DbTable("BETHADBA.GEEMPRE")]
    public class EmpresaDao : BaseDao<EmpresaDao>
    {
        #region Propriedades de banco de dados decoradas

        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int? CodigoEmpresa
        {
            get;
            set;
        }

        [DbColumn(DbType.Guid, "GUID_ONVIO")]
        public Guid? GuidOnvio
        {
            get;
            set;
        }

        #endregion

    }
}
