using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class EmailComplementarSindicato
    {
        public string 꽥꽂 { get; set; }
        public string 꽥꾄 { get; set; }
    }
}
