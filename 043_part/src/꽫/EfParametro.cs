using ConexoesDBODBC.Sybase;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace 꽫
{
    // Inside the namespace, so DbTable and DbColumn bind to this assembly's attributes (the ones
    // DbEntity reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    /// <summary>
    /// A single key column plus a nullable date; a null date is left out of insert and update.
    /// </summary>
    [DbTable("BETHADBA.EFPARAMETRO")]
    public class EfParametro : DbEntity<EfParametro>
    {
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public long CodigoEmpresa { get; set; } = 0;

        /// <summary>
        /// Null here means the column is unread or empty; LoadFromRow fills it only while it is
        /// still null.
        /// </summary>
        [DbColumn(DbType.Date, "INICIOEFETIVO_PAR")]
        public Nullable<DateTime> InicioEfetivo { get; set; } = null;
    }
}
