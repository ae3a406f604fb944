using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class ConvencaoCancelada
    {
        private int _꽫;
        private int _꽀_int;
        private string _꽀;
        public string 꽀() { return this._꽀; }
        public void 꽀(int p0) { this._꽀_int = p0; }
        public void 꽀(string p0) { this._꽀 = p0; }
        public int 꽫() { return this._꽫; }
    }
}
