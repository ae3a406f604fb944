namespace 꽋
{
    /// <summary>
    /// Written from its caller (IntegrationWorkerManager, which creates it as the 꽫.ThreadAcaoBase worker of
    /// OnvioPayroll, OnvioPublication and OnvioMessengerPublication): the publication queue
    /// processor of those groups (Publication.OnvioPublicationProcessor, whose company check covers
    /// these same three groups); its single-thread counterpart is 꽋.ThreadAcaoOnvioGlobalServico.
    /// </summary>
    public class GrupoExecucaoPublicacao : global::Publication.OnvioPublicationProcessor
    {
    }
}
