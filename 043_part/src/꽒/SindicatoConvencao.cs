using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class SindicatoConvencao
    {
        public string 꽥꼘 { get; set; }
        public string 꽥꼩 { get; set; }
        public string 꽥꼾 { get; set; }
        public string 꽥꽢 { get; set; }
        public string 꽥꾔 { get; set; }
    }
}
