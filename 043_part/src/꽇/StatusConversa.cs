using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// The status of a conversation (ConversaExterna.꽯꾔).
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class StatusConversa
    {
        public DetalheStatusConversa 꽯꾋 { get; set; }
    }
}
