using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꾋
    {
        public DateTime 꾗꼛 { get; set; }
        public string 꾗꼭 { get; set; }
        public string 꾗꼸 { get; set; }
        public Guid 꾗꽧 { get; set; }
        public DateTime 꾗꾁 { get; set; }
        public string 꾗꾆 { get; set; }
    }
}
