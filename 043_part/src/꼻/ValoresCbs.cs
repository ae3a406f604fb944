/*
 * Holds the CBS amounts of one debit as read from the JSON cbs object. Apurado, Extinto and
 * SaldoDevedor are plain decimals, so a missing property leaves 0. The four nullable amounts stay
 * null when absent, so absence can be told apart from zero.
 */
namespace 꼻 {
    /// <summary>
    /// Valores de CBS: apurado, excedente, inexigível, suspenso, pagamento antecipado,
    /// extinto e saldo devedor.
    /// </summary>
    public class ValoresCbs {
        [Newtonsoft.Json.JsonProperty("apurado")]
        public decimal Apurado { get; set; }
        [Newtonsoft.Json.JsonProperty("excedente")]
        public decimal? Excedente { get; set; }
        [Newtonsoft.Json.JsonProperty("inexigivel")]
        public decimal? Inexigivel { get; set; }
        [Newtonsoft.Json.JsonProperty("suspenso")]
        public decimal? Suspenso { get; set; }
        [Newtonsoft.Json.JsonProperty("pgtoAntecipado")]
        public decimal? PgtoAntecipado { get; set; }
        [Newtonsoft.Json.JsonProperty("extinto")]
        public decimal Extinto { get; set; }
        [Newtonsoft.Json.JsonProperty("saldoDevedor")]
        public decimal SaldoDevedor { get; set; }
    }
}
