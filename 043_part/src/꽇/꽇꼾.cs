using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    public class 꽇꼾
    {
        private (string, string) _꽇;
        public (string, string) 꽇() { return this._꽇; }
    }
}
