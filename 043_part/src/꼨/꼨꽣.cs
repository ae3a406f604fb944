using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꽣
    {
        public string 꼮꼸 { get; set; }
        public int? 꼮꽁 { get; set; }
        public int? 꼮꾆 { get; set; }
    }
}
