namespace DominioESocialService.DTO
{
    /// <summary>
    /// Base of the service's JSON answers (ResponseMensagemContent, ResponseComPaginacaoESocial).
    /// Written from its callers: they only derive from it, so it has no members of its own.
    /// </summary>
    public class ResponseBase
    {
    }
}
