using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class PayrollEntry
    {
        public string 꽥꽀 { get; set; }
        public string 꽻꼞 { get; set; }
        public string 꽻꼢 { get; set; }
        public string 꽻꼤 { get; set; }
        public string 꽻꽈 { get; set; }
        public string 꽻꽙 { get; set; }
        public string 꽻꽱 { get; set; }
        public DateTime 꽻꽺 { get; set; }
        public DateTime 꽻꾀 { get; set; }
        public string 꽻꾌 { get; set; }
        public string 꽻꾎 { get; set; }
        public List<DateTime> 꽻꾏 { get; set; }
        public string 꽻꾖 { get; set; }
    }
}
