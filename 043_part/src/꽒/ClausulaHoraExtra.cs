using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ClausulaHoraExtra
    {
        public string 꽥꼠 { get; set; }
        public string 꽥꼴 { get; set; }
        public DateTime? 꽥꽍 { get; set; }
        public string 꽥꽗 { get; set; }
        public int 꽥꽣 { get; set; }
        public string 꽥꽮 { get; set; }
    }
}
