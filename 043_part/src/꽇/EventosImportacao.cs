using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// The events of an import message (DocumentoEventosImportacao.꼳꾂): the events, whether more remain (꽯꼜) and the full-sync flag (꽯꽠, read as a number).
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class EventosImportacao
    {
        public List<EventoImportado> 꽯꼽 { get; set; }

        public bool 꽯꼜 { get; set; }

        public string 꽯꽠 { get; set; }
    }
}
