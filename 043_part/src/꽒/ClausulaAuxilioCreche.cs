using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ClausulaAuxilioCreche
    {
        public DateTime? 꽥꼰 { get; set; }
        public string 꽥꼵 { get; set; }
        public int 꽥꽩 { get; set; }
        public DateTime? 꽥꽪 { get; set; }
        public string 꽥꾃 { get; set; }
        public string 꽥꾐 { get; set; }
    }
}
