/*
 * Computes a monthly IPI ledger for the whole year from the inherited industry aggregates,
 * applying the single rate in Imposto to every line. For each month Calcula resets the running
 * totals, derives the sales debit, the purchase credit and the return credit, then nets them into
 * the inherited ValorDevedor array, writing memory rows tagged "D", "C" or "S" at each step. The
 * debit and return arrays can be read back as JSON.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Exposed to COM through a generated dual interface, like the ICMS calculation.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class CalculoAnualIpi : CalculoImposto
    {
        /// <summary>
        /// Twelve month slots, 0 for January; each step assigns its slot, so running Calcula again
        /// overwrites rather than adds.
        /// </summary>
        private decimal[] DebitoSaidas { get; set; }
        private decimal[] CreditoEntradas { get; set; }
        private decimal[] CreditoDevolucao { get; set; }

        /// <summary>
        /// Per-month totals feeding the total_debito and total_credito rows; reset at each loop
        /// pass so they never span months.
        /// </summary>
        private decimal TotalBaseCalculoDebito;
        private decimal TotalValorDebito;
        private decimal TotalBaseCalculoCredito;
        private decimal TotalValorCredito;
        //--------------------------------------------------------------
        public CalculoAnualIpi()
        {
            DebitoSaidas = new decimal[12];
            CreditoEntradas = new decimal[12];
            CreditoDevolucao = new decimal[12];

            TotalBaseCalculoDebito = Decimal.Zero;
            TotalValorDebito = Decimal.Zero;
            TotalBaseCalculoCredito = Decimal.Zero;
            TotalValorCredito = Decimal.Zero;
        }
        //--------------------------------------------------------------
        override public void Calcula()
        {
            // Unlike the ICMS calculation, every month from January is computed; InicioMesApuracao
            // is not consulted.
            for (int mes = 0; mes <= 11; mes++)
            {
                TotalBaseCalculoDebito = Decimal.Zero;
                TotalValorDebito = Decimal.Zero;
                TotalBaseCalculoCredito = Decimal.Zero;
                TotalValorCredito = Decimal.Zero;

                CalculaDebitosSaidas(mes);
                CalculaCreditosEntradas(mes);
                CalculaDevolucao(mes);
                CalculaSaldoDevedor(mes);

            }
        }
        //--------------------------------------------------------------
        private void CalculaDebitosSaidas(int mes)
        {
            // The base is gross industry revenue less IPI and ICMS-ST; for Valor 1000, IPI 100 and
            // ST 50 with a 10 percent rate, the debit is 85.
            decimal baseCalculoDebito = ReceitaBrutaIndustria.Valores[mes] - (ReceitaBrutaIndustria.ValoresIPI[mes] + ReceitaBrutaIndustria.ValoresIcmsST[mes]);
            DebitoSaidas[mes] = baseCalculoDebito * (Imposto.Aliquota / 100);

            adicionarMemoriaCalculo(mes, 0, 0, baseCalculoDebito, DebitoSaidas[mes], 0, Imposto.Aliquota, 0, "D", "debito_saida");

            TotalBaseCalculoDebito += baseCalculoDebito;
            TotalValorDebito += DebitoSaidas[mes];


        }
        //--------------------------------------------------------------
        private void CalculaCreditosEntradas(int mes)
        {
            decimal baseCalculo = EntradasCreditoIndustria.Valores[mes] - (EntradasCreditoIndustria.ValoresIPI[mes] + EntradasCreditoIndustria.ValoresIcmsST[mes]);
            // Purchase credits use the same Imposto rate as sales, so credits and debits differ
            // only by their bases.
            CreditoEntradas[mes] = baseCalculo * (Imposto.Aliquota / 100);

            adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, CreditoEntradas[mes], 0, Imposto.Aliquota, 0, "C", "credito_entrada");

            TotalBaseCalculoCredito += baseCalculo;
            TotalValorCredito += CreditoEntradas[mes];
        }
        //--------------------------------------------------------------
        private void CalculaDevolucao(int mes)
        {
            // Return credits follow the same formula on the DevolucoesIndustria arrays and add to
            // the same credit totals.
            decimal baseCalculo = DevolucoesIndustria.Valores[mes] - (DevolucoesIndustria.ValoresIPI[mes] + DevolucoesIndustria.ValoresIcmsST[mes]);
            CreditoDevolucao[mes] = baseCalculo * (Imposto.Aliquota / 100);

            adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, CreditoDevolucao[mes], 0, Imposto.Aliquota, 0, "C", "credito_entrada_devolucao");

            TotalBaseCalculoCredito += baseCalculo;
            TotalValorCredito += CreditoDevolucao[mes];
        }
        //--------------------------------------------------------------
        private void CalculaSaldoDevedor(int mes)
        {
            // A negative result is moved to saldoCredor and the debit balance set to zero, as in
            // the ICMS balance; only the debit side is stored in ValorDevedor.
            decimal saldoDevedor = DebitoSaidas[mes] - CreditoEntradas[mes] - CreditoDevolucao[mes];
            decimal saldoCredor = 0.00m;

            if (saldoDevedor < 0)
            {
                saldoCredor = saldoDevedor;
                saldoDevedor = 0.00m;
            }

            ValorDevedor[mes] = saldoDevedor;

            // Negated so the credit balance shows as positive; both balance rows are written each
            // month even when zero.
            adicionarMemoriaCalculo(mes, 0, 0, 0, saldoCredor * -1, 0, 0, 0, "S", "saldo_credor");
            adicionarMemoriaCalculo(mes, 0, 0, 0, saldoDevedor, 0, 0, 0, "S", "saldo_devedor");

            //Total
            adicionarMemoriaCalculo(mes, 0, 0, TotalBaseCalculoDebito, TotalValorDebito, 0, 0, 0, "D", "total_debito");
            adicionarMemoriaCalculo(mes, 0, 0, TotalBaseCalculoCredito, TotalValorCredito, 0, 0, 0, "C", "total_credito");
        }

        //--------------------------------------------------------------
        public String CreditoDevolucaoToJson()
        {
            // Returns the twelve monthly return credits as a JSON array in month order.
            return JsonConvert.SerializeObject(CreditoDevolucao);
        }

        //--------------------------------------------------------------
        public String DebitoSaidaToJson()
        {
            return JsonConvert.SerializeObject(DebitoSaidas);
        }
    }
}
