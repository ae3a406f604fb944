using Microsoft.VisualBasic;

namespace Renrator.Escrita.Tax.Assessment.Apuracao
{
    public class ApuracaoCalculo
    {
        public ApuracaoCalculo() { }

        public decimal CalculaSaldoDevedor(decimal SaldoDevedor, decimal SaldoCredor) // Lh100 é igual a calculo da Lh16,Lh17 onde Lh17>0 indica final, caso contrario devedor continua
        {
            // When the balance is exactly zero, both SaldoCredor and SaldoDevedor end up as 0.
            return SaldoCredor > 0 ? 0 : SaldoDevedor;
        }

        public decimal CalculaImposto(decimal totalDebito, decimal totalCredito)
        {
            // A negative result means credits exceed debits. For example, 500 - 800 gives -300.
            return totalDebito - totalCredito; // Lh17= Lh13 - Lh 14, Lh13 é Lh7,Lh8,Lh9 , Lh14 = Lh4 + .. + Lh 6- Lh 10 - Lh11
        }

        public decimal CalculaImpostoDebitos(decimal SaldoDebito, decimal SaldoDevolucaoCompras)
        {
            return SaldoDebito - SaldoDevolucaoCompras;
        }

        public decimal CalculaImpostoCreditos(decimal SaldoCreditoEntradas, decimal SaldoDevolucaoVendas)
        {
            return SaldoCreditoEntradas - SaldoDevolucaoVendas;
        }

        /// <summary>
        /// Returns zero for a balance of zero or more. For -300 it returns 300.
        /// </summary>
        public decimal CalculaSaldoCredor(decimal SaldoDevedor)
        {   // o imposto assim calculado, se negativo, então o credor é o valor absoluto 
            decimal SaldoCredor = 0;
            if (SaldoDevedor < 0)
            {
                SaldoCredor = SaldoDevedor * -1;
            }
            return SaldoCredor;
        }
    }
}
