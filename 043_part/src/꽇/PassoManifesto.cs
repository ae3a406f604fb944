using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// One step of a manifest steps message (DocumentoPassosManifesto.꼳꼦): its key, active flag and date.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class PassoManifesto
    {
        public string 꼮꽭 { get; set; }

        public bool 꼮꽱 { get; set; }

        public DateTime? 꼮꾖 { get; set; }
    }
}
