using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class DocumentoEventosImportacao : DocumentoBase
    {
        public EventosImportacao 꼳꾂 { get; set; }
        public DateTime 꾍꼸 { get; set; }
    }
}
