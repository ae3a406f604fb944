/*
 * Holds one row of a rate table: a value range, a nominal rate, an amount to deduct, and each
 * tax's share of the rate. PercentuaisReparticao multiplies each share by an effective rate and
 * divides by 100, so shares are on a 0–100 scale. For example, PercentualIRPJ 40 with an effective
 * rate of 6 gives 2.4. PercentuaisReparticao reads the IRPJ, CSLL, PIS, COFINS, INSS, IPI and CBS
 * shares from one Faixa, and ICMS, ISS and IBS from a second one.
 */
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class Faixa {
        public long FaixaId { get; set; }
        /// <summary>
        /// ValorInicial and ValorFinal bound the range this row covers. Nothing in this class keeps
        /// ValorInicial at or below ValorFinal.
        /// </summary>
        public decimal ValorInicial { get; set; }
        public decimal ValorFinal { get; set; }
        public decimal AliquotaNominal { get; set; }
        public decimal ValorDeduzir { get; set; }
        public decimal PercentualIRPJ { get; set; }
        public decimal PercentualCSLL { get; set; }
        public decimal PercentualCBS { get; set; }
        public decimal PercentualPIS { get; set; }
        public decimal PercentualCOFINS { get; set; }
        public decimal PercentualINSS { get; set; }
        public decimal PercentualIPI { get; set; }
        public decimal PercentualICMS { get; set; }
        public decimal PercentualISS { get; set; }
        public decimal PercentualIBS { get; set; }

        /// <summary>
        /// Every value starts at zero, so a share that is never set adds 0 to the matching tax in
        /// PercentuaisReparticao.
        /// </summary>
        public Faixa() {
            FaixaId = 0;
            ValorInicial = 0;
            ValorFinal = 0;
            AliquotaNominal = 0;
            ValorDeduzir = 0;
            PercentualIRPJ = 0;
            PercentualCSLL = 0;
            PercentualCBS = 0;
            PercentualPIS = 0;
            PercentualCOFINS = 0;
            PercentualINSS = 0;
            PercentualIPI = 0;
            PercentualICMS = 0;
            PercentualISS = 0;
            PercentualIBS = 0;
        }

        /// <summary>
        /// Assigns each property from its argument in declaration order. With one long and fourteen
        /// decimal arguments in a row, a swapped pair still compiles, so check the argument order
        /// against the property list.
        /// </summary>
        public Faixa(long faixaId, decimal valorInicial, decimal valorFinal, decimal aliquotaNominal,
            decimal valorDeduzir, decimal percentualIRPJ, decimal percentualCSLL, decimal percentualCBS,
            decimal percentualPIS, decimal percentualCOFINS, decimal percentualINSS, decimal percentualIPI,
            decimal percentualICMS, decimal percentualISS, decimal percentualIBS) {
            FaixaId = faixaId;
            ValorInicial = valorInicial;
            ValorFinal = valorFinal;
            AliquotaNominal = aliquotaNominal;
            ValorDeduzir = valorDeduzir;
            PercentualIRPJ = percentualIRPJ;
            PercentualCSLL = percentualCSLL;
            PercentualCBS = percentualCBS;
            PercentualPIS = percentualPIS;
            PercentualCOFINS = percentualCOFINS;
            PercentualINSS = percentualINSS;
            PercentualIPI = percentualIPI;
            PercentualICMS = percentualICMS;
            PercentualISS = percentualISS;
            PercentualIBS = percentualIBS;
        }

        /// <summary>
        /// Each setX method assigns its property with no range check, exactly like the property
        /// setter. A share set above 100 or below 0 passes straight into the tax rates.
        /// </summary>
        public void setFaixaId(long faixaId) { FaixaId = faixaId; }
        public void setValorInicial(decimal valorInicial) { ValorInicial = valorInicial; }
        public void setValorFinal(decimal valorFinal) { ValorFinal = valorFinal; }
        public void setAliquotaNominal(decimal aliquotaNominal) { AliquotaNominal = aliquotaNominal; }
        public void setValorDeduzir(decimal valorDeduzir) { ValorDeduzir = valorDeduzir; }
        public void setPercentualIRPJ(decimal percentualIRPJ) { PercentualIRPJ = percentualIRPJ; }
        public void setPercentualCSLL(decimal percentualCSLL) { PercentualCSLL = percentualCSLL; }
        public void setPercentualCBS(decimal percentualCBS) { PercentualCBS = percentualCBS; }
        public void setPercentualPIS(decimal percentualPIS) { PercentualPIS = percentualPIS; }
        public void setPercentualCOFINS(decimal percentualCOFINS) { PercentualCOFINS = percentualCOFINS; }
        public void setPercentualINSS(decimal percentualINSS) { PercentualINSS = percentualINSS; }
        public void setPercentualIPI(decimal percentualIPI) { PercentualIPI = percentualIPI; }
        public void setPercentualICMS(decimal percentualICMS) { PercentualICMS = percentualICMS; }
        public void setPercentualISS(decimal percentualISS) { PercentualISS = percentualISS; }
        public void setPercentualIBS(decimal percentualIBS) { PercentualIBS = percentualIBS; }

    }
}
