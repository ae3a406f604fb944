// Written from its readers (the webhook ledger mapping, STP_DominioPay, the transport orders): only
// the members they read, typed as they read them. The wire names of these fields are not in the
// checkout, so no JsonProperty is given.
namespace 꼨
{
    /// <summary>
    /// Amounts of a transaction: the original value and the charges on it.
    /// </summary>
    public class ValoresTransacao
    {
        public double? 꾗꼿 { get; set; }

        public TarifasTransacao 꾗꽔 { get; set; }
    }
}
