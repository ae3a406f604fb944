using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class PayrollEntryStatusUpdate
    {

        public List<string> 꽯꼛 { get; set; }
        public string 꽯꼭 { get; set; }
    }
}
