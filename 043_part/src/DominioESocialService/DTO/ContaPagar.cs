namespace DominioESocialService.DTO
{
    /// <summary>
    /// A payable of a page of payables (ResponseComPaginacaoESocial.Data). Written from its caller,
    /// which names it only as that list's element type, so it has no members of its own.
    /// </summary>
    public class ContaPagar
    {
    }
}
