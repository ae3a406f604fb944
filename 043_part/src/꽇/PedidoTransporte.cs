using System;
using System.Collections.Generic;

namespace 꽇
{
    /// <summary>
    /// A transport order message body (DocumentoPedidoTransporte.꼳꼱): the return and additional flags and its requests (꼨.꼨꾋).
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class PedidoTransporte
    {
        public bool? 꾗꽁 { get; set; }

        public bool? 꾗꽳 { get; set; }

        public List<꼨.꼨꾋> 꾗꽛 { get; set; }
    }
}
