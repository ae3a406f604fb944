using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꽍
    {
        public Guid 꼮꼟 { get; set; }
        public string 꼮꼶 { get; set; }
        public string 꼮꽕 { get; set; }
        public ConteudoContrato 꼮꽞 { get; set; }
        public DateTime 꼮꾒 { get; set; }
    }
}
