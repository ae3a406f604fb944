using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class SituacaoClienteMonitorSindical
    {
        public string 꽥꼣 { get; set; }
        public bool 꽥꼮 { get; set; }
        public string 꽥꾗 { get; set; }
    }
}
