namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// What the orchestration handed the repository to process (ReceitaIntegraMessageRepository's
    /// InfoOrchestration): the action the integration worker runs it for (꽀.DadosAcaoServico), whose dispatch
    /// information is its transfer table and the send it went in.
    /// </summary>
    public class InfoOrchestration
    {
        private readonly DispatchInformation dispatch;

        public InfoOrchestration(꽀.DadosAcaoServico acao)
        {
            this.dispatch = acao == null ? null : new DispatchInformation(acao);
        }

        public DispatchInformation InformationDispatch()
        {
            return this.dispatch;
        }
    }
}
