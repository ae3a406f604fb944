using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꽮
    {
        public List<꼨꽣> 꼮꼛 { get; set; }
        public string 꼮꼭 { get; set; }
    }
}
