using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class CertificadoCadastrado
    {
        public string 꽻꽄 { get; set; }
        public string 꽻꾉 { get; set; }
    }
}
