using System;
using System.Collections.Generic;

namespace 꼨
{
    /// <summary>
    /// The benefits manifest of a 꼨꼥 message: the full-load and completed flags and its benefits.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class ManifestoBeneficios
    {
        public bool? 꼮꼞 { get; set; }

        public bool? 꼮꼢 { get; set; }

        public List<BeneficioManifesto> 꼮꾏 { get; set; }
    }
}
