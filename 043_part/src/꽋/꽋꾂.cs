namespace 꽋
{
    /// <summary>
    /// Written from its caller (IntegrationWorkerManager, which creates it as the 꽫.ThreadAcaoBase worker
    /// of DadosAdicionaisEmpresa): an integration worker of the actions of its group, 꽇.ThreadAcaoOnvioServico (the
    /// worker that runs the registered components over the group's pending actions) as it is.
    /// What the product's worker registered or did besides is not in the checkout.
    /// </summary>
    public class 꽋꾂 : 꽇.ThreadAcaoOnvioServico
    {
    }
}
