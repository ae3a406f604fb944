using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class DocumentoPassosManifesto : DocumentoBase
    {
        public List<PassoManifesto> 꼳꼦 { get; set; }
    }
}
