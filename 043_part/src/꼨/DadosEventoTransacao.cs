// Written from its readers (the webhook ledger mapping, STP_DominioPay, the transport orders): only
// the members they read, typed as they read them. The wire names of these fields are not in the
// checkout, so no JsonProperty is given.
using System;

namespace 꼨
{
    /// <summary>
    /// Data of a transaction or order event: dates, values, parties and the texts the mappings
    /// compare.
    /// </summary>
    public class DadosEventoTransacao
    {
        public DateTime 꾗꼺 { get; set; }

        public DateTime 꾗꽤 { get; set; }

        public int? 꾗꾍 { get; set; }

        public double 꾗꽆 { get; set; }

        public double? 꾗꽖 { get; set; }

        public double? 꾗꾂 { get; set; }

        public double? 꾗꾔 { get; set; }

        public double? 꾗꽾 { get; set; }

        public ValoresTransacao 꾗꽹 { get; set; }

        public string 꾗꼘 { get; set; }

        public string 꾗꼩 { get; set; }

        public string 꾗꼣 { get; set; }

        public string 꾗꼥 { get; set; }

        public string 꾗꼦 { get; set; }

        public string 꾗꼫 { get; set; }

        public string 꾗꼹 { get; set; }

        public string 꾗꼙 { get; set; }

        public string 꾗꽶 { get; set; }

        public string 꾗꽡 { get; set; }

        public string 꾗꽌 { get; set; }

        public string 꾗꽐 { get; set; }

        public string 꾗꽯 { get; set; }

        public string 꾗꾊 { get; set; }

        public string 꾗꾑 { get; set; }

        public PagadorTransacao 꾗꼚 { get; set; }

        public RecebedorTransacao 꾗꽸 { get; set; }

        public BeneficiarioTransacao 꾗꽜 { get; set; }

        /// <summary>
        /// The paying party; 꾗꾒 is its document, compared with the company's.
        /// </summary>
        public class PagadorTransacao
        {
            public string 꾗꾒 { get; set; }

            public string 꾗꼟 { get; set; }

            public string 꾗꼧 { get; set; }
        }

        /// <summary>
        /// The receiving party; 꾗꽲 is its document.
        /// </summary>
        public class RecebedorTransacao
        {
            public string 꾗꽲 { get; set; }

            public string 꾗꽊 { get; set; }

            public string 꾗꽴 { get; set; }
        }

        /// <summary>
        /// The third party of a transfer; 꾗꼯 is its document.
        /// </summary>
        public class BeneficiarioTransacao
        {
            public string 꾗꼯 { get; set; }

            public string 꾗꼡 { get; set; }
        }
    }
}
