using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class RequisicaoCadastroCertificado
    {

        public string 꽯꼞 { get; set; }
        public string 꽯꼢 { get; set; }
        public string 꽯꽈 { get; set; }
        public string 꽯꾏 { get; set; }
        public string 꽯꾓 { get; set; }
        public string 꽻꼨 { get; set; }
        public string 꽻꼻 { get; set; }
        public string 꽻꽀 { get; set; }
        public string 꽻꽒 { get; set; }
        public string 꽻꽫 { get; set; }
        public DadosComplementaresCertificado 꽻꾈 { get; set; }
    }
}
