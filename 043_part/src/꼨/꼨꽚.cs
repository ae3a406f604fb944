using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꽚
    {
        private long _꾈_long;
        private int _꾈;
        private int _꾅;
        private long _꽿;
        private long _꽷_long;
        private long _꽰_long;
        private string _꽰;
        private string _꽫_string;
        private long _꽫;
        private long _꽒_long;
        private int _꽒;
        private long _꽋_long;
        private long _꽇_long;
        private string _꽇;
        private string _꽀_string;
        private double _꽀_double;
                private long _꽀;
        private string _꼻_string;
        private long _꼻_long;
        private double _꼻;
        private long _꼲;
        private long _꼨;
                public long 꼨() { return this._꼨; }
        public void 꼨(long p0) { this._꼨 = p0; }
        public long 꼲() { return this._꼲; }
        public double 꼻() { return this._꼻; }
        public void 꼻(long p0) { this._꼻_long = p0; }
        public void 꼻(string p0) { this._꼻_string = p0; }
        public long 꽀() { return this._꽀; }
        public void 꽀(double p0) { this._꽀_double = p0; }
        public void 꽀(long p0) { this._꽀 = p0; }
                public void 꽀(string p0) { this._꽀_string = p0; }
        public string 꽇() { return this._꽇; }
        public void 꽇(long p0) { this._꽇_long = p0; }
        public long 꽋() { return this._꽋_long; }
        public void 꽋(long p0) { this._꽋_long = p0; }
                public int 꽒() { return this._꽒; }
        public void 꽒(long p0) { this._꽒_long = p0; }
        public long 꽫() { return this._꽫; }
        public void 꽫(long p0) { this._꽫 = p0; }
        public void 꽫(string p0) { this._꽫_string = p0; }
        public string 꽰() { return this._꽰; }
        public void 꽰(long p0) { this._꽰_long = p0; }
        public long 꽷() { return this._꽷_long; }
        public void 꽷(long p0) { this._꽷_long = p0; }
        public long 꽿() { return this._꽿; }
        public int 꾅() { return this._꾅; }
        public int 꾈() { return this._꾈; }
        public void 꾈(long p0) { this._꾈_long = p0; }
        private long _꾉;
        public long 꾉() { return this._꾉; }
    }
}
