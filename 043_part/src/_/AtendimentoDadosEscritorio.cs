using atendimento.Solbenor.Contabil.Database.Attributes;

namespace 꽫
{
    /// <summary>
    /// Only the first row is read, through ObterCodigoCliente. A missing row leaves the client code
    /// at 0.
    /// </summary>
    [꽷.꽷꼼("BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO")]
    public class AtendimentoDadosEscritorio : 꽷.꽷꽔<AtendimentoDadosEscritorio>
    {
        [꽷.꽷꼷(DbType.Number, "CODIGO_CLIENTE", Property = DbProperty.PrimaryKey)]
        public 꽷.꽷꽉<int> CodigoCliente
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

        private 꽷.꽷꽉<int> codigoCliente { get; set; }
    }

}
