namespace DominioESocialService.DTO
{
    /// <summary>
    /// The inner payload of an invoice event (InvoiceEventPayload.Payload). Written from its
    /// caller, which names it only as that member's type, so it has no members of its own.
    /// </summary>
    public class Origem
    {
    }
}
