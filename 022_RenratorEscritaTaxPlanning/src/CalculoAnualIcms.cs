/*
 * Computes a monthly ICMS ledger for one year from per-UF sales, purchase-credit and return
 * entries, each split into commerce and industry collections. Calcula walks each month from
 * InicioMesApuracao through December and, in a fixed order, fills the debit arrays, the credit
 * arrays and then the month's balance, which is written to the inherited ValorDevedor array. Every
 * step also appends rows through adicionarMemoriaCalculo tagged "D", "C" or "S", so the
 * calculation trail can be read alongside the results. The four running totals are shared by all
 * steps of one month and feed the total_debito and total_credito rows. The per-month arrays can
 * afterwards be read out as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// AutoDual exposes the public properties and methods, including the JSON accessors, to COM
    /// clients through a generated dual interface.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class CalculoAnualIcms : CalculoImposto
    {

        /// <summary>
        /// Only its rate is used: import debits use it, and credit entries whose origin UF is "EX"
        /// use it instead of the table.
        /// </summary>
        public Imposto ImpostoImportacao { get; set; } //impostos de importacao
        /// <summary>
        /// Looked up by origin and destination UF for sales, non-"EX" purchase entries and returns;
        /// the result is a percentage and is divided by 100 before use.
        /// </summary>
        public TabelaAliquotasIcms TabelaAliquotas { get; set; } //tabela de aliquotas
        /// <summary>
        /// Each collection is filtered by month with ObterReceitasPorMes; the commerce and industry
        /// pairs go through identical arithmetic and land in the same month slot.
        /// </summary>
        public ReceitaMesUFCollection ReceitaBrutaComercioUF { get; set; }
        public ReceitaMesUFCollection ReceitaBrutaIndustriaUF { get; set; }
        public ReceitaMesUFCollection EntradasCreditoComercioUF { get; set; }
        public ReceitaMesUFCollection EntradasCreditoIndustriaUF { get; set; }
        public ReceitaMesUFCollection DevolucaoComercioUF { get; set; }
        public ReceitaMesUFCollection DevolucaoIndustriaUF { get; set; }

        /// <summary>
        /// Twelve-slot arrays indexed 0 to 11 for January to December, holding each month's tax
        /// amount per category for the balance and the JSON accessors.
        /// </summary>
        private decimal[] DebitosSaidas { get; set; }
        private decimal[] CreditosEntradas { get; set; }
        private decimal[] CreditosDevolucao { get; set; }
        private decimal[] DebitosEntradasImportacao { get; set; }


        /// <summary>
        /// Running totals for the month being processed; they are reset at the top of each loop
        /// pass so the total rows cover one month only.
        /// </summary>
        private decimal TotalBaseCalculoDebito;
        private decimal TotalValorDebito;
        private decimal TotalBaseCalculoCredito;
        private decimal TotalValorCredito;

        //--------------------------------------------------------------
        public CalculoAnualIcms()
        {
            ImpostoImportacao = new Imposto();
            TabelaAliquotas = new TabelaAliquotasIcms();
            ReceitaBrutaComercioUF = new ReceitaMesUFCollection();
            ReceitaBrutaIndustriaUF = new ReceitaMesUFCollection();
            EntradasCreditoComercioUF = new ReceitaMesUFCollection();
            EntradasCreditoIndustriaUF = new ReceitaMesUFCollection();
            DevolucaoComercioUF = new ReceitaMesUFCollection();
            DevolucaoIndustriaUF = new ReceitaMesUFCollection();

            // Created zeroed here; the sales, credit and return steps add into their slots with +=
            // rather than assigning.
            DebitosSaidas = new decimal[12];
            CreditosEntradas = new decimal[12];
            CreditosDevolucao = new decimal[12];
            DebitosEntradasImportacao = new decimal[12];

            TotalBaseCalculoDebito = Decimal.Zero;
            TotalValorDebito = Decimal.Zero;
            TotalBaseCalculoCredito = Decimal.Zero;
            TotalValorCredito = Decimal.Zero;
        }

        //--------------------------------------------------------------
        override public void Calcula()
        {

            // The loop index is a zero-based month, turned into a calendar month by adding 1 when
            // building dates; months before InicioMesApuracao keep their earlier values and get no
            // memory rows from this run.
            for (int mes = InicioMesApuracao; mes <= 11; mes++)
            {
                // Without this reset the total rows of a month would carry the sums of all earlier
                // months.
                TotalBaseCalculoDebito = Decimal.Zero;
                TotalValorDebito = Decimal.Zero;
                TotalBaseCalculoCredito = Decimal.Zero;
                TotalValorCredito = Decimal.Zero;

                // CalculaSaldoDevedor must run last because it reads the four arrays and the
                // running totals filled by the first four calls.
                CalculaDebitosSaidas(mes);
                CalculaDebitosEntradasImportacao(mes);
                CalculaCreditosEntradas(mes);
                CalculaCreditoDevolucao(mes);
                CalculaSaldoDevedor(mes);

            }
        }

        //--------------------------------------------------------------
        private void CalculaDebitosSaidas(int mes)
        {
            // Selects entries for the first day of the month, so mes 0 of Ano maps to 1 January.
            System.DateTime data = new DateTime(Ano, mes + 1, 1);
            IEnumerable<ReceitaMesUF> receitaBrutaComercio = ReceitaBrutaComercioUF.ObterReceitasPorMes(data);
            IEnumerable<ReceitaMesUF> receitaBrutaIndustria = ReceitaBrutaIndustriaUF.ObterReceitasPorMes(data);

            foreach (ReceitaMesUF receita in receitaBrutaComercio)
            {
                decimal aliquota = TabelaAliquotas.ObterAliquota(receita.UfOrigem, receita.UfDestino);
                // The base excludes IPI and ICMS-ST from the gross value; for example Valor 1000,
                // ValorIPI 100 and ValorIcmsST 50 give a base of 850, and a 12 percent table rate
                // gives a debit of 102.
                decimal baseCalculo = (receita.Valor - (receita.ValorIPI + receita.ValorIcmsST));
                decimal imposto = baseCalculo * (aliquota / 100);

                DebitosSaidas[mes] += imposto;

                adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, imposto, 0, aliquota, 0, "D", "debito_saida");

                TotalBaseCalculoDebito += baseCalculo;
                TotalValorDebito += imposto;
            }

            foreach (ReceitaMesUF receita in receitaBrutaIndustria)
            {
                decimal aliquota = TabelaAliquotas.ObterAliquota(receita.UfOrigem, receita.UfDestino);
                decimal baseCalculo = (receita.Valor - (receita.ValorIPI + receita.ValorIcmsST));
                decimal imposto = baseCalculo * (aliquota / 100);

                adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, imposto, 0, aliquota, 0, "D", "debito_saida");

                TotalBaseCalculoDebito += baseCalculo;
                TotalValorDebito += imposto;

                DebitosSaidas[mes] += imposto;
            }

            // When neither collection has entries for the month, one zero row is still written so
            // every month shows a debito_saida line.
            if (receitaBrutaComercio.Count() + receitaBrutaIndustria.Count() == 0)
            {
                adicionarMemoriaCalculo(mes, 0, 0, 0, 0, 0, 0, 0, "D", "debito_saida");
            }
        }

        private void CalculaDebitosEntradasImportacao(int mes)
        {
            // Reads the inherited EntradasDebito month arrays rather than a per-UF collection, so
            // all import entries of the month share the single ImpostoImportacao rate; this slot
            // is assigned, not added to, and a row is written even when the month is zero.
            decimal debitosEntradasImportImprostos = EntradasDebito.Valores[mes] - (EntradasDebito.ValoresIPI[mes] + EntradasDebito.ValoresIcmsST[mes]);
            decimal aliquota1 = ImpostoImportacao.Aliquota / 100;

            DebitosEntradasImportacao[mes] = debitosEntradasImportImprostos * aliquota1;

            adicionarMemoriaCalculo(mes, 0, 0, debitosEntradasImportImprostos, DebitosEntradasImportacao[mes], 0, ImpostoImportacao.Aliquota, 0, "D", "debito_entrada");

            TotalBaseCalculoDebito += debitosEntradasImportImprostos;
            TotalValorDebito += DebitosEntradasImportacao[mes];
        }

        /// <summary>
        /// Picks the credit rate for one entry: the import rate when UfOrigem is exactly "EX",
        /// otherwise the table rate for the origin and destination pair.
        /// </summary>
        private decimal GetAliquotaEntrada(ReceitaMesUF receita, TabelaAliquotasIcms tabela)
        {
            decimal aliquota = 0.00m;
            if (receita.UfOrigem == "EX")
            {
                aliquota = ImpostoImportacao.Aliquota;
            }
            else
            {
                aliquota = tabela.ObterAliquota(receita.UfOrigem, receita.UfDestino);
            }
            return aliquota;
        }

        //--------------------------------------------------------------
        private void CalculaCreditosEntradas(int mes)
        {
            System.DateTime data = new DateTime(Ano, mes + 1, 1);
            IEnumerable<ReceitaMesUF> entradasCreditosIndustria = EntradasCreditoIndustriaUF.ObterReceitasPorMes(data);
            IEnumerable<ReceitaMesUF> entradasCreditosComercio = EntradasCreditoComercioUF.ObterReceitasPorMes(data);

            foreach (ReceitaMesUF receita in entradasCreditosIndustria)
            {
                // Industry entries are processed before commerce here, the reverse of the sales
                // step; both add into the same month slot and running totals.
                decimal aliquota = GetAliquotaEntrada(receita, TabelaAliquotas);
                decimal baseCalculo = (receita.Valor - (receita.ValorIPI + receita.ValorIcmsST));
                decimal imposto = baseCalculo * (aliquota / 100);

                CreditosEntradas[mes] += imposto;
                adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, imposto, 0, aliquota, 0, "C", "credito_entrada");

                TotalBaseCalculoCredito += baseCalculo;
                TotalValorCredito += imposto;
            }

            foreach (ReceitaMesUF receita in entradasCreditosComercio)
            {
                decimal aliquota = GetAliquotaEntrada(receita, TabelaAliquotas);
                decimal baseCalculo = (receita.Valor - (receita.ValorIPI + receita.ValorIcmsST));
                decimal imposto = baseCalculo * (aliquota / 100);

                CreditosEntradas[mes] += imposto;
                adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, imposto, 0, aliquota, 0, "C", "credito_entrada");

                TotalBaseCalculoCredito += baseCalculo;
                TotalValorCredito += imposto;
            }

            // Same zero-row fallback as the sales step, under the credito_entrada label.
            if (entradasCreditosComercio.Count() + entradasCreditosIndustria.Count() == 0)
            {
                adicionarMemoriaCalculo(mes, 0, 0, 0, 0, 0, 0, 0, "C", "credito_entrada");
            }
        }

        //--------------------------------------------------------------
        private void CalculaCreditoDevolucao(int mes)
        {
            System.DateTime data = new DateTime(Ano, mes + 1, 1);
            IEnumerable<ReceitaMesUF> devolucaoComercio = DevolucaoComercioUF.ObterReceitasPorMes(data);
            IEnumerable<ReceitaMesUF> devolucaoIndustria = DevolucaoIndustriaUF.ObterReceitasPorMes(data);

            foreach (ReceitaMesUF receita in devolucaoComercio)
            {
                // Returns always use the table rate, even for an "EX" origin, and are credited
                // separately from purchase entries under credito_entrada_devolucao.
                decimal aliquota = TabelaAliquotas.ObterAliquota(receita.UfOrigem, receita.UfDestino);
                decimal baseCalculo = (receita.Valor - (receita.ValorIPI + receita.ValorIcmsST));
                decimal imposto = baseCalculo * (aliquota / 100);

                CreditosDevolucao[mes] += imposto;
                adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, imposto, 0, aliquota, 0, "C", "credito_entrada_devolucao");

                TotalBaseCalculoCredito += baseCalculo;
                TotalValorCredito += imposto;
            }

            foreach (ReceitaMesUF receita in devolucaoIndustria)
            {
                decimal aliquota = TabelaAliquotas.ObterAliquota(receita.UfOrigem, receita.UfDestino);
                decimal baseCalculo = (receita.Valor - (receita.ValorIPI + receita.ValorIcmsST));
                decimal imposto = baseCalculo * (aliquota / 100);

                CreditosDevolucao[mes] += imposto;

                adicionarMemoriaCalculo(mes, 0, 0, baseCalculo, imposto, 0, aliquota, 0, "C", "credito_entrada_devolucao");

                TotalBaseCalculoCredito += baseCalculo;
                TotalValorCredito += imposto;
            }
            if (devolucaoComercio.Count() + devolucaoIndustria.Count() == 0)
            {
                adicionarMemoriaCalculo(mes, 0, 0, 0, 0, 0, 0, 0, "C", "credito_entrada_devolucao");
            }
        }

        //--------------------------------------------------------------
        private void CalculaSaldoDevedor(int mes)
        {
            // Net for the month: sales debits plus import debits, minus purchase and return
            // credits.
            decimal saldoDevedor = (DebitosSaidas[mes] + DebitosEntradasImportacao[mes]) - CreditosEntradas[mes] - CreditosDevolucao[mes];
            decimal saldoCredor = 0.00m;

            // A negative net becomes the credit balance and the debit balance drops to zero; for
            // example debits of 100 and credits of 150 give saldoCredor -50 and saldoDevedor 0.
            if (saldoDevedor < 0)
            {
                saldoCredor = saldoDevedor;
                saldoDevedor = 0.00m;
            }

            // The credit balance is negated so it appears positive, 50 in the example above; both
            // balance rows are written every month, one of them zero.
            adicionarMemoriaCalculo(mes, 0, 0, 0, saldoCredor * -1, 0, 0, 0, "S", "saldo_credor");
            adicionarMemoriaCalculo(mes, 0, 0, 0, saldoDevedor, 0, 0, 0, "S", "saldo_devedor");

            // Only the debit side goes to the inherited result array; the next month's net is
            // computed from its own arrays alone, so a credit balance does not reduce it.
            ValorDevedor[mes] = saldoDevedor;

            //Total
            adicionarMemoriaCalculo(mes, 0, 0, TotalBaseCalculoDebito, TotalValorDebito, 0, 0, 0, "D", "total_debito");
            // These totals sum the bases and taxes of all debit and credit rows of this month,
            // including import debits and return credits.
            adicionarMemoriaCalculo(mes, 0, 0, TotalBaseCalculoCredito, TotalValorCredito, 0, 0, 0, "C", "total_credito");

        }

        //--------------------------------------------------------------
        public String DebitoSaidasToJson()
        {
            // Serializes the twelve monthly amounts as a JSON array in month order; the other
            // accessors do the same for their own arrays.
            return JsonConvert.SerializeObject(DebitosSaidas);
        }

        public String DebitosEntradaToJson()
        {
            return JsonConvert.SerializeObject(DebitosEntradasImportacao);
        }

        public String CreditoToJson()
        {
            return JsonConvert.SerializeObject(CreditosEntradas);
        }

        public String CreditoDevolucaoToJson()
        {
            return JsonConvert.SerializeObject(CreditosDevolucao);
        }
    }
}
