using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ErroRespostaCertificado
    {
        public string 꽻꼠 { get; set; }
        public string 꽻꽍 { get; set; }
    }
}
