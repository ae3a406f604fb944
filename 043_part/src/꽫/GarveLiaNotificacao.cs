/*
 * Maps rows of BETHADBA.EFGARVELIA_NOTIFICACAO onto DbEntity, keyed by company, GUID, notification
 * type and date, and replaces the generic insert with a fixed command template.
 */
using System;
using ConexoesDBODBC.Sybase;
using atendimento.Solbenor.Contabil.Database.Attributes;
using atendimento.Solbenor.Comunicacao.Enums;

namespace 꽫
{
    // Inside the namespace, so DbTable and DbColumn bind to this assembly's attributes (the ones
    // DbEntity reads) rather than to the same-named ones of atendimento...Attributes.
    using 꽷;

    [DbTable("BETHADBA.EFGARVELIA_NOTIFICACAO")]
    public class GarveLiaNotificacao : DbEntity<GarveLiaNotificacao>
    {
        [DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int CodigoEmpresa { get; set; } = 0;

        /// <summary>
        /// This column is typed String, so FormatValue writes the Guid through its String branch,
        /// not the Guid one.
        /// </summary>
        [DbColumn(DbType.String, "GARVELIA_GUID", Property = DbProperty.PrimaryKey)]
        public System.Guid GarveLiaGuid { get; set; } 
        
        [DbColumn(DbType.Number, "TIPO_NOTIFICACAO", Property = DbProperty.PrimaryKey)]
        public ContabilNotificationType TipoNotificacao { get; set; } 

        [DbColumn(DbType.Date, "DATA_NOTIFICACAO", Property = DbProperty.PrimaryKey)]
        public System.DateTime DataNotificacao { get; set; } 

        [DbColumn(DbType.String, "DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// The a.gv.꽍꽔() template holds one token per column. FillCommand writes the values in,
        /// while PrepareCommand puts placeholders in and fills Parameters, which DbEntity.Insert
        /// relies on.
        /// </summary>
        public override string BuildInsert(bool useParameters = false)
        {
            return useParameters ? PrepareCommand(a.gv.꽍꽔()) : FillCommand(a.gv.꽍꽔());
        }
    }
}
