using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class DocumentoEventoConversa : DocumentoBase
    {
        public EventoConversa 꼳꽌 { get; set; }
    }
}
