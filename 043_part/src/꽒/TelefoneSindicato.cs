using System;
using System.Collections.Generic;

namespace 꽒
{
    /// <summary>
    /// A phone of a union (InstrumentoColetivo.꽥꾆, ConvencaoColetiva.꽥꽝): its two numbers.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class TelefoneSindicato
    {
        public string 꽸꾉 { get; set; }

        public string 꽸꽿 { get; set; }
    }
}
