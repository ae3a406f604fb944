/*
 * Maps BETHADBA.GEEMPRE to a company with a nullable primary-key code and a nullable Guid column,
 * each held in a private backing property.
 */
using System;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace 꽫
{

    [꽷.DbTable("BETHADBA.GEEMPRE")]
    public class Empresa : 꽷.DbEntity<Empresa>
    {
        private int? codigo { get; set; }

        private Guid? guidOnvio { get; set; }

        [꽷.DbColumn(DbType.Number, "CODI_EMP", Property = DbProperty.PrimaryKey)]
        public int? Codigo
        {
            get
            {
                return this.codigo;
            }
            set
            {
                this.codigo = value;
            }
        }

        /// <summary>
        /// FiltrarEmpresasLicenciadas matches attendances on this value, and
        /// AdicionarGuidsDoRegistro checks it for duplicates; registry-added entries set it and
        /// leave Codigo at 0.
        /// </summary>
        [꽷.DbColumn(DbType.Guid, "GUID_ONVIO")]
        public Guid? GuidOnvio
        {
            get
            {
                return this.guidOnvio;
            }
            set
            {
                this.guidOnvio = value;
            }
        }
    }

}
