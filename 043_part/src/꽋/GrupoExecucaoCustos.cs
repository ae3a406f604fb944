namespace 꽋
{
    /// <summary>
    /// Written from its caller (IntegrationWorkerManager, which creates it as the 꽫.ThreadAcaoBase worker
    /// of Costs): the cost module's worker, atendimento.AtendimentoOnvio.TAP.UrlShortControl (a
    /// 꽇.ThreadAcaoOnvioServico worker that registers the cost-item sender CPServicesEventsSend and its URL-short
    /// client URLShortDatabase_EventsSend, the window's ThreadCustos), as it is.
    /// </summary>
    public class GrupoExecucaoCustos : global::atendimento.AtendimentoOnvio.TAP.UrlShortControl
    {
    }
}
