using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// The detail of a conversation status (StatusConversa.꽯꾋): its date and reason.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class DetalheStatusConversa
    {
        public DateTime 꽯꽾 { get; set; }

        public string 꽯꾍 { get; set; }
    }
}
