using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꾕
    {
        private long _꽫;
        private string _꽀_string;
        private long _꽀;
        private long _꼻_long;
        private string _꼻;
        private int _꼨;
        public int 꼨() { return this._꼨; }
        public string 꼻() { return this._꼻; }
        public void 꼻(long p0) { this._꼻_long = p0; }
        public long 꽀() { return this._꽀; }
        public void 꽀(long p0) { this._꽀 = p0; }
        public void 꽀(string p0) { this._꽀_string = p0; }
                public long 꽫() { return this._꽫; }
        public void 꽫(long p0) { this._꽫 = p0; }
    }
}
