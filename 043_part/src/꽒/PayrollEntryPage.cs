using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class PayrollEntryPage
    {
        public IEnumerable<PayrollEntry> 꽯꼷 { get; set; }
        public bool 꽯꽚 { get; set; }
        public int 꽯꽧 { get; set; }
    }
}
