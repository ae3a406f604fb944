/*
 * Maps a row of BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA that pairs a nullable company code with a
 * nullable sequential attendance code and a status, each exposed as a public property over a
 * private backing property.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace 꽫
{

    [꽷.DbTable("BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA")]
    public class AtendimentoCodigoEmpresa : 꽷.DbEntity<AtendimentoCodigoEmpresa>
    {
        /// <summary>
        /// ListarCodigosEmpresa assigns this to Status on the entity it builds its select from, and
        /// binds the same number, 1, as its query parameter.
        /// </summary>
        public const int StatusPadrao = 1;

        private int? codigoEmpresaContabil { get; set; }

        private int? codigoSequencialAtendimento { get; set; }

        /// <summary>
        /// Not nullable, so it starts at 0; the copies that ListarCodigosEmpresa returns never set
        /// it and keep 0.
        /// </summary>
        private int status { get; set; }
        
        [꽷.DbColumn(DbType.Number, "CODI_EMP_CONTABIL")]
        public int? CodigoEmpresaContabil
        {
            get
            {
                return this.codigoEmpresaContabil;
            }
            set
            {
                this.codigoEmpresaContabil = value;
            }
        }

        [꽷.DbColumn(DbType.Number, "CODI_SEQ_ATENDIMENTO")]
        public int? CodigoSequencialAtendimento
        {
            get
            {
                return this.codigoSequencialAtendimento;
            }
            set
            {
                this.codigoSequencialAtendimento = value;
            }
        }

        [꽷.DbColumn(DbType.Number, "STATUS")]
        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }
        
    }
}
