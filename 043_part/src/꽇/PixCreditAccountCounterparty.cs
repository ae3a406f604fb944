using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Transmissao.Enums;

namespace 꽇
{
    public class PixCreditAccountCounterparty : Pagamentos.PixCounterparty
    {

        public string 꼳꼨 { get; set; }
        public string 꼳꼻 { get; set; }
        public long 꼳꽒 { get; set; }
        public string 꼳꽫 { get; set; }
    }
}
