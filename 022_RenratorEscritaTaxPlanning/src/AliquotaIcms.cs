using System;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning {
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class AliquotaIcms {
        public String UF { get; set; }
        public decimal Aliquota { get; private set; }
        public DateTime Periodo { get; private set; }

        public AliquotaIcms() {
            this.UF = "";
            this.Aliquota = 99.9m;
        }

        public void setAliquota(decimal aliquota) {
            // Clamps the rate into 0..100, so -5 becomes 0 and 120 becomes 100.
            if(aliquota < 0) {
                aliquota = 0;
            }
            if(aliquota > 100) {
                aliquota = 100;
            }
            this.Aliquota = aliquota;
        }

        public void setPeriodo(DateTime periodo) {
            this.Periodo = periodo;
        }
    }
}
