namespace 꽋
{
    /// <summary>
    /// Written from its callers (꽇꾏.cs, the Onvio companies-and-partners worker, which reads
    /// it as its service client): the integrations' API client (꽇.AtendimentoOnvioMethods) with the four-argument
    /// send of 꽷.RequisicaoOnvioServico (address, body, method, authenticated). No member of its own is called.
    /// </summary>
    public class 꽋꼱 : 꽇.AtendimentoOnvioMethods
    {
    }
}
