using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class EmailSindicato
    {
        public string 꽥꼳 { get; set; }
        public string 꽥꽡 { get; set; }
        public string 꽥꼙 { get; set; }
    }
}
