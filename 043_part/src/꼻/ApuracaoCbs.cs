using System.Collections.Generic;

namespace 꼻 {
    /// <summary>
    /// Conteúdo JSON da apuração de CBS, com os débitos agrupados por período de apuração.
    /// </summary>
    public class ApuracaoCbs {
        [Newtonsoft.Json.JsonProperty("tiqueteSolicitacao")]
        public string TiqueteSolicitacao { get; set; }
        [Newtonsoft.Json.JsonProperty("ni")]
        public string Ni { get; set; }
        [Newtonsoft.Json.JsonProperty("niConsumidor")]
        public string NiConsumidor { get; set; }
        [Newtonsoft.Json.JsonProperty("geradoEm")]
        public System.DateTime GeradoEm { get; set; }
        /// <summary>
        /// This is null when "apuracao" is absent. The processor then commits an empty transaction
        /// and still marks the item done.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("apuracao")]
        public List<PeriodoApuracao> Apuracao { get; set; }
    }

    /// <summary>Débitos de cada período de apuração (agrupados por PA).</summary>
    public class PeriodoApuracao {
        /// <summary>
        /// The period text is passed unchanged to the debit writer for every debit in the period.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("pa")]
        public string Pa { get; set; }
        [Newtonsoft.Json.JsonProperty("debitos")]
        public List<DebitoApuracao> Debitos { get; set; }
    }
}
