namespace 꽇
{
    /// <summary>
    /// The worker IntegrationWorkerManager creates for the DeRE (DE-RE ETL) group: an integration
    /// worker (꽷.IntegrationWorker) that runs the group's actions with the DeRE components, the queue processor
    /// (TransmissorBatchDeRE: the send and the return query by the action's table) and its
    /// transmitter (TransmissorDeREBase), registered as 꽋.ServicoCargaInicialBRClient registers its own.
    /// </summary>
    public class GrupoExecucaoDeRE : 꽷.IntegrationWorker
    {
        public GrupoExecucaoDeRE()
        {
            this.DefinirProcessarAcao(new global::FrameworkTecnologia.TorreTro.Transmissao.DeRE.TransmissorBatchDeRE());
            this.DefinirClienteServico(new global::FrameworkTecnologia.TorreTro.Transmissao.DeRE.TransmissorDeREBase());
        }
    }
}
