// Written from its readers (the webhook ledger mapping, STP_DominioPay, the transport orders): only
// the members they read, typed as they read them. The wire names of these fields are not in the
// checkout, so no JsonProperty is given.
namespace 꼨
{
    /// <summary>
    /// The three charges of a transaction (each absent or a value).
    /// </summary>
    public class TarifasTransacao
    {
        public double? 꾗꼷 { get; set; }

        public double? 꾗꼼 { get; set; }

        public double? 꾗꽚 { get; set; }
    }
}
