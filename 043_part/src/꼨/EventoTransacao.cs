// Written from its readers (the webhook ledger mapping, STP_DominioPay, the transport orders): only
// the members they read, typed as they read them. The wire names of these fields are not in the
// checkout, so no JsonProperty is given.
namespace 꼨
{
    /// <summary>
    /// The event of a notice: its type, its origin and its data.
    /// </summary>
    public class EventoTransacao
    {
        public string 꾗꽣 { get; set; }

        public string 꾗꽦 { get; set; }

        public string 꾗꽃 { get; set; }

        public DadosEventoTransacao 꾗꽎 { get; set; }
    }
}
