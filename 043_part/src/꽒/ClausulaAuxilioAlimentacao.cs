using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ClausulaAuxilioAlimentacao
    {
        public string 꽥꼲 { get; set; }
        public int 꽥꽄 { get; set; }
        public string 꽥꽇 { get; set; }
        public DateTime? 꽥꽋 { get; set; }
        public DateTime? 꽥꽰 { get; set; }
        public string 꽥꽷 { get; set; }
        public string 꽥꽿 { get; set; }
        public DateTime? 꽥꾅 { get; set; }
        public string 꽥꾈 { get; set; }
        public DateTime? 꽥꾉 { get; set; }
    }
}
