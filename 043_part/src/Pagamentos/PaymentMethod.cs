namespace Pagamentos
{
    /// <summary>
    /// Base of the payment methods (BankSlipPaymentMethod, PixPaymentMethod).
    /// Written from its callers (the first commit has no copy): they name it only as a JSON member's
    /// type or a base class, so it has no members of its own.
    /// </summary>
    public class PaymentMethod
    {
    }
}
