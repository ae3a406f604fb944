using apiReceitaIntegra.Models;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace apiReceitaIntegra.Repository
{
    /// <summary>
    /// Base of the Receita Integra message repositories (the LGPD one). Written from its subclass: a
    /// repository is the event processor (꽀.ProcessarAcaoServico) the Receita Integra integration worker (꽋.ServicoCredenciaisReceitaIntegra)
    /// runs for each table of its group, so processing an action, sent or received, is processing
    /// the messages of the action's table (ProcessMessages). What the worker hands the processor
    /// becomes the repository's connection, log and orchestration information before each run
    /// (SetInfoDbMultiConection); the API service shares them.
    /// </summary>
    public class ReceitaIntegraMessageRepository : 꽀.ProcessarAcaoServico
    {
        public ReceitaIntegraApiService ReceitaIntegraApiService { get; set; }

        public InfoOrchestration InfoOrchestration { get; private set; }

        public MultiConexaoSybase DbConnection { get; private set; }

        public Loggers Loggers { get; private set; }

        public MultiRepositoryMessage MultiRepositoryMessage { get; set; }

        public ReceitaIntegraMessageRepository()
        {
            this.ReceitaIntegraApiService = new ReceitaIntegraApiService();
        }

        public virtual GeneralReturns ProcessMessages(DestinationType destinationType)
        {
            return GeneralReturns.Error;
        }

        /// <summary>Receive path: the worker hands each table of the group in the action.</summary>
        public override GeneralReturns ProcessarRecebimento(DestinationType destino)
        {
            this.Inicializar();
            return this.ProcessMessages(destino);
        }

        /// <summary>Send path of an inserted action: the action's table is processed.</summary>
        protected override GeneralReturns ProcessarEnvio(DestinationType destino)
        {
            return this.ProcessMessages(destino);
        }

        protected void SetInfoDbMultiConection()
        {
            this.DbConnection = this.Conexao;
            this.Loggers = new Loggers(this.Log ?? new 꽀.LogGrupo());
            this.InfoOrchestration = this.Acao == null ? null : new InfoOrchestration(this.Acao);
            this.ReceitaIntegraApiService.DbConnection = this.DbConnection;
            this.ReceitaIntegraApiService.Loggers = this.Loggers;
        }

        /// <summary>
        /// Whether the group's requests through the proxy reached their limit. Which limit applies
        /// is not in the checkout; none is counted here, so it is never reached.
        /// </summary>
        protected bool ProxyLimitReached(ExecutionGroup grupo)
        {
            return false;
        }
    }
}
