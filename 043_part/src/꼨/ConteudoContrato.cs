using System;
using System.Collections.Generic;

namespace 꼨
{
    /// <summary>
    /// The content of a benefits contract message (꼨꽍.꼮꽞): its origin (PayloadOrigin text) and the contract data.
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class ConteudoContrato
    {
        public string 꼮꼧 { get; set; }

        public DadosContrato 꼮꽝 { get; set; }
    }
}
