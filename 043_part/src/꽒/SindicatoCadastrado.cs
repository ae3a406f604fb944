using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽒
{
    public class SindicatoCadastrado
    {
        private string _꽫;
        private int _꽀_int;
        private string _꽀;
        private string _꼻;
        public string 꼻() { return this._꼻; }
        public string 꽀() { return this._꽀; }
        public void 꽀(int p0) { this._꽀_int = p0; }
        public void 꽀(string p0) { this._꽀 = p0; }
        public string 꽫() { return this._꽫; }
        public void 꽫(string p0) { this._꽫 = p0; }
    }
}
