using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class DadosComplementaresCertificado
    {
        public string 꽻꼲 { get; set; }
        public string 꽻꽇 { get; set; }
        public string 꽻꽋 { get; set; }
        public string 꽻꽰 { get; set; }
        public string 꽻꽷 { get; set; }
        public string 꽻꽿 { get; set; }
        public string 꽻꾅 { get; set; }
    }
}
