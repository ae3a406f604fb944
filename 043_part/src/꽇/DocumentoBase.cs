using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public abstract class DocumentoBase
    {
        public string 꾍꽅 { get; set; }

    }
}
