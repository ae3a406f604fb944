using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class DocumentoPedidoTransporte : DocumentoBase
    {
        public PedidoTransporte 꼳꼱 { get; set; }
    }
}
