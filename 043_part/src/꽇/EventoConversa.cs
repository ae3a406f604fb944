using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// A conversation event (DocumentoEventoConversa.꼳꽌): its time and the conversation.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class EventoConversa
    {
        public DateTime 꽯꾊 { get; set; }

        public ConversaExterna 꽯꽌 { get; set; }
    }
}
