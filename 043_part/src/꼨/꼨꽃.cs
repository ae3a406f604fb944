using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꽃
    {
        public string 꼮꽛 { get; set; }
        public int 꼮꽳 { get; set; }
    }
}
