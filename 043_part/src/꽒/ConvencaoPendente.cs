using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ConvencaoPendente
    {
        public string 꽸꼰 { get; set; }
        public string 꽸꼵 { get; set; }
        public int 꽸꽪 { get; set; }
        public string 꽸꾐 { get; set; }
        public string 꽸꼠 { get; set; }
        public string 꽸꽄 { get; set; }
    }
}
