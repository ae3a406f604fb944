using System;
using System.Collections.Generic;

namespace 꽒
{
    /// <summary>
    /// The contact of a union in an instrument or convention (InstrumentoColetivo.꽥꽳, ConvencaoColetiva.꽥꽠): its two contact texts.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class ContatoSindicato
    {
        public string 꽥꾂 { get; set; }

        public string 꽥꽖 { get; set; }
    }
}
