using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class JanelaExecucao
    {
        public string 꽻꼱 { get; set; }
        public string 꽻꽟 { get; set; }
        public string 꽻꾊 { get; set; }
    }
}
