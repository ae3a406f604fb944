/*
 * Computes a year of employer payroll contributions month by month and records each figure as a
 * payroll-type calculation memory entry. For each month index 0 to 11, Calcula does one of two
 * things. It derives the amount from the two payroll bases and two rates, or, when valorFolhaINSS
 * holds a positive amount for that month, it copies that amount straight into ValorDevedor. In the
 * derived path the order is fixed: CalculaINSSPatronal and CalculaRATTerceiros fill their arrays
 * before CalculaINSS adds them.
 */
using System;

namespace Renrator.Escrita.Tax.Planning
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class CalculoAnualINSS : CalculoImposto
    {

        /// <summary>
        /// Per-month amount supplied directly. A positive value for a month skips the calculation
        /// for that month and becomes its amount owed.
        /// </summary>
        public ReceitasAno valorFolhaINSS { get; set; }
        public ReceitasAno ValorFolhaSalario { get; set; }
        public ReceitasAno ValorFolhaContribuinte { get; set; }
        /// <summary>
        /// Rate as a percentage, divided by 100 before use. It is applied only to
        /// ValorFolhaSalario, not to the contributor payroll.
        /// </summary>
        public Decimal AliquotaRATTerceiros { get; set; }

        /// <summary>
        /// Per-month results indexed 0 to 11, read by CalculaINSS once both are filled for the
        /// month.
        /// </summary>
        public Decimal[] ValorINSSPatronal { get; set; }
        public Decimal[] ValorRATTerceiros { get; set; }


        public CalculoAnualINSS()
        {
            this.ValorINSSPatronal = new Decimal[12];
            this.ValorRATTerceiros = new Decimal[12];
            this.AliquotaRATTerceiros = 99.9m;
            this.ValorFolhaSalario = new ReceitasAno();
            this.ValorFolhaContribuinte = new ReceitasAno();
            this.valorFolhaINSS = new ReceitasAno();
        }

        public override void Calcula()
        {
            for (int i = 0; i <= 11; i++)
            {
                // A zero or negative value counts as not supplied, so the month is calculated from
                // the payroll bases.
                if (valorFolhaINSS.Valores[i] <= 0)
                {
                    this.CalculaINSSPatronal(i);
                    this.CalculaRATTerceiros(i);
                    this.CalculaINSS(i);
                }
                else
                {
                    TransfereValorFolhaINSS(i);
                }
            }
        }




        private void CalculaINSSPatronal(int mes)
        {
            decimal valorFolhaSalario = ValorFolhaSalario.Valores[mes];
            decimal valorFolhaContribuinte = ValorFolhaContribuinte.Valores[mes];
            decimal aliquotaINSS = Imposto.Aliquota / 100;
            // Example: salary 10000 and contributor 2000 with Imposto.Aliquota 20 give a base of
            // 12000, and 12000 × 0.20 = 2400.
            decimal valorBaseCalculo = valorFolhaSalario + valorFolhaContribuinte;

            ValorINSSPatronal[mes] = valorBaseCalculo * aliquotaINSS;

            // Four entries are written for the month. Only the last carries the computed amount
            // and the rate; the first three record bases with zero value.
            adicionarValoresFolha(mes, valorFolhaSalario, 0, Constantes.VALOR_FOLHA_SALARIO, 0);
            adicionarValoresFolha(mes, valorFolhaContribuinte, 0, Constantes.VALOR_FOLHA_CONTRIBUINTE, 0);
            adicionarValoresFolha(mes, valorBaseCalculo, 0, Constantes.VALOR_TOTAL_FOLHA, 0);
            adicionarValoresFolha(mes, valorBaseCalculo, ValorINSSPatronal[mes], Constantes.VALOR_INSS_PATRONAL_RECOLHER, this.Imposto.Aliquota);
        }

        private void CalculaRATTerceiros(int mes)
        {
            decimal valorFolhaSalario = ValorFolhaSalario.Valores[mes];

            // Example: a salary payroll of 10000 at a rate of 5.8 gives 10000 × 0.058 = 580.
            ValorRATTerceiros[mes] = valorFolhaSalario * (AliquotaRATTerceiros / 100);

            adicionarValoresFolha(mes, valorFolhaSalario, ValorRATTerceiros[mes], Constantes.VALOR_INSS_RAT_TERCEIROS_RECOLHER, AliquotaRATTerceiros);
        }

        private void CalculaINSS(int mes)
        {
            // Both arrays must already be filled for this month; with the examples above, 2400 +
            // 580 = 2980.
            ValorDevedor[mes] = ValorINSSPatronal[mes] + ValorRATTerceiros[mes];

            adicionarValoresFolha(mes, 0, ValorDevedor[mes], Constantes.VALOR_INSS_RECOLHER, 0);
            // Recorded with zero so the month carries the same seven payroll keys in either path.
            adicionarValoresFolha(mes, 0, 0, Constantes.VALOR_INSS_RECOLHER_FOLHA, 0);
        }

        private void TransfereValorFolhaINSS(int mes)
        {
            // The supplied amount goes into the VALOR_INSS_RECOLHER_FOLHA entry, while
            // VALOR_INSS_RECOLHER gets zero.
            ValorDevedor[mes] = valorFolhaINSS.Valores[mes];

            adicionarValoresFolha(mes, 0, 0, Constantes.VALOR_FOLHA_SALARIO, 0);
            adicionarValoresFolha(mes, 0, 0, Constantes.VALOR_FOLHA_CONTRIBUINTE, 0);
            adicionarValoresFolha(mes, 0, 0, Constantes.VALOR_TOTAL_FOLHA, 0);
            adicionarValoresFolha(mes, 0, 0, Constantes.VALOR_INSS_RAT_TERCEIROS_RECOLHER, 0);
            // ValorINSSPatronal is not recomputed in this path, so this records whatever the array
            // holds for the month, which is zero from the constructor unless it was set
            // beforehand.
            adicionarValoresFolha(mes, 0, ValorINSSPatronal[mes], Constantes.VALOR_INSS_PATRONAL_RECOLHER, 0);
            adicionarValoresFolha(mes, 0, ValorDevedor[mes], Constantes.VALOR_INSS_RECOLHER_FOLHA, 0);
            adicionarValoresFolha(mes, 0, 0, Constantes.VALOR_INSS_RECOLHER, 0);
        }

    }
}
