using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꼮
    {
        public string 꾗꼬 { get; set; }
        public string 꾗꽂 { get; set; }
        public string 꾗꽑 { get; set; }
        public string 꾗꽭 { get; set; }
        public string 꾗꽱 { get; set; }
        public string 꾗꾄 { get; set; }
    }
}
