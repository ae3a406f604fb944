using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ClausulaQuebraCaixa
    {
        public int 꽥꼹 { get; set; }
        public string 꽥꽃 { get; set; }
        public DateTime? 꽥꽎 { get; set; }
        public string 꽥꽦 { get; set; }
        public string 꽥꽵 { get; set; }
        public DateTime? 꽥꽼 { get; set; }
    }
}
