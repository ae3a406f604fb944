namespace 꽷
{
    /// <summary>
    /// Written from its callers: the base of a payment's payer (PaymentPayer, DetailedPayer), the
    /// type of Pagamentos.PaymentAttributes.Payer.
    /// </summary>
    public abstract class PaymentPayerBase
    {
    }
}
