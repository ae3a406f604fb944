using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class DebitRequest
    {
        public string 꽯꽴 { get; set; }
        public DateTime 꽯꾕 { get; set; }
    }
}
