using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꽎
    {
        public MensagemPlanoContas 꼮꽑 { get; set; }
    }
}
