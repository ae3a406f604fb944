using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class 꽇꾖 : 꽇꾂
    {
        public 꽒.꽒꾉 꼳꼫 { get; set; }
    }
}
