using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;
using static atendimento.Solbenor.Contabil.Database.Attributes.DbProperty;

namespace atendimento.Solbenor.Contabil.Models
{
    /// <summary>
    /// Tabela BETHADBA.EFPARAMETRO.
    /// </summary>
    [DbTable("BETHADBA.EFPARAMETRO")]
    public class ParametroDao : BaseDao<ParametroDao>
    {
        /// <summary>
        /// Código da empresa.
        /// </summary>
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public long CodigoEmpresa { get; set; }


        /// <summary>
        /// Propriedade InicioEfetivo.
        /// </summary>
        [DbColumn(DbType.Date, "INICIOEFETIVO_PAR")]
        public DateTime? InicioEfetivo { get; set; }
    }
}
