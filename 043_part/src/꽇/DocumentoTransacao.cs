using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class DocumentoTransacao : DocumentoBase
    {
        public 꼨.ConteudoTransacao 꼳꽏 { get; set; }
    }
}
