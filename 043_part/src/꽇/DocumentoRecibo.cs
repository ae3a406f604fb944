using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class DocumentoRecibo : DocumentoBase
    {
        public 꽒.DebitRequest 꼳꼫 { get; set; }
    }
}
