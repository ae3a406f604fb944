// Written from its readers (the webhook ledger mapping, STP_DominioPay, the transport orders): only
// the members they read, typed as they read them. The wire names of these fields are not in the
// checkout, so no JsonProperty is given.
namespace 꼨
{
    /// <summary>
    /// Content of a transaction or order notice: its id, the event it carries and the identifiers
    /// read alongside it.
    /// </summary>
    public class ConteudoTransacao
    {
        public string 꾗꽍 { get; set; }

        public string 꾗꼠 { get; set; }

        public string 꾗꼴 { get; set; }

        public string 꾗꽗 { get; set; }

        public EventoTransacao 꾗꽮 { get; set; }
    }
}
