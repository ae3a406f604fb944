using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ClausulaSeguroVida
    {
        public string 꽥꼥 { get; set; }
        public DateTime? 꽥꼦 { get; set; }
        public string 꽥꼺 { get; set; }
        public string 꽥꽆 { get; set; }
        public string 꽥꽏 { get; set; }
        public int 꽥꾑 { get; set; }
    }
}
