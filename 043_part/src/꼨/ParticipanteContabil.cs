using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// A participant (customer or supplier) of the accounting company as STP_DominioPay (ResolvedorContaParticipante) finds,
    /// imports and inserts it, written from that caller: its code (꽀), account (꼨) and name (꽇) as
    /// found, its document (set with 꼨(string), read with 꽋), and the registry fields set before an
    /// insert and read back as its arguments.
    /// </summary>
    public class ParticipanteContabil
    {
        internal void Carregar(long codigo, long conta, string nome)
        {
            this._꽀 = codigo;
            this._꼨 = conta;
            this._꽇 = nome;
        }

        private string _꾈;
        private string _꾅;
        private string _꽷;
        private string _꽰;
        private long _꽫_long;
        private string _꽫;
        private long _꽒_long;
        private string _꽒;
        private string _꽋;
        private string _꽇;
        private long _꽀;
        private string _꼻;
                private long _꼨;
        public long 꼨() { return this._꼨; }
        public void 꼨(string p0) { this._꽋 = p0; }
        public void 꼻(string p0) { this._꼻 = p0; }
        public string 꼻() { return this._꼻; }
        public void 꽀(string p0) { this._꽷 = p0; }
        public long 꽀() { return this._꽀; }
        public string 꽇() { return this._꽇; }
        public string 꽋() { return this._꽋; }
        public void 꽒(string p0) { this._꽒 = p0; }
        public string 꽒() { return this._꽒; }
        public void 꽒(long p0) { this._꽒_long = p0; }
        public void 꽫(string p0) { this._꽫 = p0; }
        public string 꽫() { return this._꽫; }
        public void 꽫(long p0) { this._꽫_long = p0; }
        public string 꽰() { return this._꽰; }
        public string 꽷() { return this._꽷; }
        public string 꾅() { return this._꾅; }
        public void 꾈(string p0) { this._꾈 = p0; }
        public string 꾈() { return this._꾈; }
    }
}
