namespace 꽷
{
    /// <summary>
    /// Written from its callers: the base of a payment operation's context
    /// (PaymentOperationContext).
    /// </summary>
    public abstract class PaymentOperationContextBase
    {
    }
}
