using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class DocumentoContrato : DocumentoBase
    {
        public 꼨.꼨꽍 꼳꽤 { get; set; }
    }
}
