using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// One imported event (EventosImportacao.꽯꼽) as EventImportService stores it.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class EventoImportado
    {
        public DateTime 꽯꽝 { get; set; }

        public string 꽯꽬 { get; set; }

        public string 꽯꽕 { get; set; }

        public string 꽯꼶 { get; set; }

        public string 꽯꼟 { get; set; }

        public string 꽯꾒 { get; set; }

        public string 꽯꽞 { get; set; }

        public string 꽯꼧 { get; set; }
    }
}
