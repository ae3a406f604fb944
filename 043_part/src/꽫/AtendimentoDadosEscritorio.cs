/*
 * Maps the single primary-key column CODIGO_CLIENTE of BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO;
 * ObterCodigoCliente sets its Format, runs the select and reads Value from the first row.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace 꽫
{
    [꽷.DbTable("BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO")]
    public class AtendimentoDadosEscritorio : 꽷.DbEntity<AtendimentoDadosEscritorio>
    {
        [꽷.DbColumn(DbType.Number, "CODIGO_CLIENTE", Property = DbProperty.PrimaryKey)]
        public 꽷.DbField<int> CodigoCliente
        {
            get
            {
                return this.codigoCliente;
            }
            set
            {
                this.codigoCliente = value;
            }
        }

        private 꽷.DbField<int> codigoCliente { get; set; }
    }

}
