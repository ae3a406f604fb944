using System;
using System.Collections.Generic;

namespace 꼨
{
    /// <summary>
    /// One benefit of a manifest (ManifestoBeneficios.꼮꾏) as BenefitManifestProcessor stores it: id, columns and date.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class BeneficioManifesto
    {
        public Guid 꼮꾎 { get; set; }

        public string 꼮꼤 { get; set; }

        public string 꼮꾀 { get; set; }

        public DateTime? 꼮꾌 { get; set; }

        public string 꼮꽙 { get; set; }
    }
}
