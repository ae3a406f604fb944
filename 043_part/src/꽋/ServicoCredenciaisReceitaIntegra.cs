namespace 꽋
{
    /// <summary>
    /// Written from its caller (IntegrationWorkerManager, which creates it as the 꽫.ThreadAcaoBase worker
    /// of ReceitaIntegra): an integration worker of the actions of its group, 꽇.ThreadAcaoOnvioServico (the
    /// worker that runs the registered components over the group's pending actions), whose
    /// processor is the Receita Integra LGPD message repository: it drains the pending credential
    /// updates and assisted assessments of the tables the group hands it.
    /// </summary>
    public class ServicoCredenciaisReceitaIntegra : 꽇.ThreadAcaoOnvioServico
    {
        public ServicoCredenciaisReceitaIntegra()
        {
            this.DefinirProcessarAcao(new apiReceitaIntegra.Repository.Lgpd.ReceitaIntegraMessageLgpdRepository());
        }
    }
}
