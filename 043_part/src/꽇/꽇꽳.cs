using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class 꽇꽳 : 꽇꾂
    {
        public List<PassoManifesto> 꼳꼦 { get; set; }
    }
}
