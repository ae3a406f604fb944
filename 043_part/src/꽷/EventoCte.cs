using System.Collections.Generic;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (RotinaIntegracaoCte): a CTe event as the integration record holds
    /// it (JSON): its identification (꽾꽰: the company's and the document's identifiers, 꾗꽍 and 꾗꼠)
    /// and the items the caller adds before sending it on (꽾꾅). The JSON names are not known, so
    /// the properties keep the caller's names.
    /// </summary>
    public class EventoCte
    {
        public EventoCte.Identificacao 꽾꽰 { get; set; }

        public List<ItemEventoCte> 꽾꾅 { get; set; }

        /// <summary>The identification of a CTe event.</summary>
        public class Identificacao
        {
            public string 꾗꽍 { get; set; }

            public string 꾗꼠 { get; set; }
        }
    }
}
