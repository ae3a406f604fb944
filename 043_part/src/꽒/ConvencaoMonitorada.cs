using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum;

namespace 꽒
{
    public class ConvencaoMonitorada
    {
        private int _꽇;
        private StatusMonitoramentoEnum _꽀_StatusMonitoramentoEnum;
        public int 꽥꼚 { get; set; }
        public DateTime 꽥꽜 { get; set; }
        public int 꽥꽥 { get; set; }
        public string 꽥꽹 { get; set; }
        public string 꽥꽻 { get; set; }
        public void 꽀(StatusMonitoramentoEnum p0) { this._꽀_StatusMonitoramentoEnum = p0; }
        public int 꽇() { return this._꽇; }
        public string 꽥꽯 { get; set; }
        public string 꽥꽸 { get; set; }
    }
}
