using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class RetornoErroMonitorSindical
    {
        public string 꽥꾍 { get; set; }
    }
}
