using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class PayrollEntryFilter
    {

        public IEnumerable<string> 꽻꼬 { get; set; }
        public string 꽻꽭 { get; set; }
    }
}
