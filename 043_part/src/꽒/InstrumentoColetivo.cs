using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class InstrumentoColetivo
    {
        public List<EmailComplementarSindicato> 꽥꼛 { get; set; }
        public string 꽥꼪 { get; set; }
        public List<EmailSindicato> 꽥꼭 { get; set; }
        public int 꽥꼷 { get; set; }
        public string 꽥꼸 { get; set; }
        public int 꽥꼼 { get; set; }
        public string 꽥꼿 { get; set; }
        public List<TelefoneSindicato> 꽥꽁 { get; set; }
        public string 꽥꽅 { get; set; }
        public string 꽥꽉 { get; set; }
        public string 꽥꽓 { get; set; }
        public string 꽥꽔 { get; set; }
        public string 꽥꽚 { get; set; }
        public string 꽥꽛 { get; set; }
        public string 꽥꽧 { get; set; }
        public string 꽥꽨 { get; set; }
        public ContatoSindicato 꽥꽳 { get; set; }
        public string 꽥꾁 { get; set; }
        public List<TelefoneSindicato> 꽥꾆 { get; set; }
    }
}
