using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ConvencaoColetiva
    {
        public List<TelefoneSindicato> 꽥꼜 { get; set; }
        public string 꽥꼝 { get; set; }
        public string 꽥꼟 { get; set; }
        public string 꽥꼡 { get; set; }
        public List<EmailComplementarSindicato> 꽥꼧 { get; set; }
        public string 꽥꼶 { get; set; }
        public int 꽥꽊 { get; set; }
        public string 꽥꽕 { get; set; }
        public string 꽥꽘 { get; set; }
        public List<TelefoneSindicato> 꽥꽝 { get; set; }
        public List<EmailSindicato> 꽥꽞 { get; set; }
        public ContatoSindicato 꽥꽠 { get; set; }
        public DateTime? 꽥꽬 { get; set; }
        public DateTime 꽥꽲 { get; set; }
        public string 꽥꽴 { get; set; }
        public int 꽥꽶 { get; set; }
        public string 꽥꽽 { get; set; }
        public DateTime 꽥꾇 { get; set; }
        public string 꽥꾒 { get; set; }
        public string 꽥꾕 { get; set; }
        public List<SindicatoConvencao> 꽥꼽 { get; set; }
        public ClausulasConvencao 꽥꼯 { get; set; }
    }
}
