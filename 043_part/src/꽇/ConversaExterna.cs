using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// The conversation of an event (EventoConversa.꽯꽌): its external id and status.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class ConversaExterna
    {
        public string 꽯꽤 { get; set; }

        public StatusConversa 꽯꾔 { get; set; }
    }
}
