namespace 꽇
{
    /// <summary>
    /// The worker IntegrationWorkerManager creates for the EfdReinf (Reinf ETL) group: an
    /// integration worker (꽷.IntegrationWorker) that runs the group's actions with the Reinf components, the
    /// transfer handler (ReinfTransferHandler: the send and the return query by the action's table)
    /// and its transmitter (ReinfTransmitter), registered as 꽋.ServicoCargaInicialBRClient registers its own.
    /// </summary>
    public class GrupoExecucaoReinf : 꽷.IntegrationWorker
    {
        public GrupoExecucaoReinf()
        {
            this.DefinirProcessarAcao(new global::ReinfTransfer.ReinfTransferHandler());
            this.DefinirClienteServico(new global::ReinfTransfer.ReinfTransmitter());
        }
    }
}
