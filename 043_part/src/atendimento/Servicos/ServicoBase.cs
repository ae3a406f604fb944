using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace atendimento.Servicos
{
    /// <summary>
    /// Base of the services a ServicoThreadBase runs: the run's report (Retorno), settings, client,
    /// data side and connection, and Executar for a destination. Inicializar hands the connection of
    /// the report to the data side.
    /// </summary>
    public abstract class ServicoBase
    {
        public RetornoServico Retorno { get; set; }

        public atendimento.Threads.Configuracao ConfiguracaoServico { get; set; }

        public ClienteServico Cliente { get; set; }

        public ComandoServico DataCommand { get; set; }

        public MultiConexaoSybase Conexao
        {
            get { return this.Retorno == null ? null : this.Retorno.Conexao; }
        }

        protected void Inicializar()
        {
            if (this.ConfiguracaoServico == null)
            {
                this.ConfiguracaoServico = new atendimento.Threads.Configuracao();
            }
            if (this.DataCommand != null)
            {
                this.DataCommand.Conexao = this.Conexao;
            }
        }

        public abstract GeneralReturns Executar(DestinationType destino);
    }
}
