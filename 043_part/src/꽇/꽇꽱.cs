using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class 꽇꽱 : 꽇꾂
    {
        public EventoConversa 꼳꽌 { get; set; }
    }
}
