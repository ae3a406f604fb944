/*
 * Computes a year of IBS amounts month by month. Gross sales give output debits, purchases and
 * returns give input credits, and debit-bearing entries give input debits. Each month's debits and
 * credits are then netted into a payable amount written to ValorDevedor. Calcula runs the whole
 * chain. CalculaProdutoPorReducao and CalculaProduto split it into a pass per reduction entry
 * followed by a balance-only pass. The private steps read two working values, the current entry's
 * revenue share and rate reduction, which must be set before each call, and add into monthly
 * ReceitasAno accumulators that the balance step and the JSON methods read.
 */
using System;
using System.Linq;
using Renrator.Escrita.Tax.Planning;
using Newtonsoft.Json;

namespace Renrator.Escrita.Tax.Planning
{
    public class CalculoIBS : CalculoImposto
    {
        /// <summary>
        /// Each entry pairs a share of gross revenue with an IBS rate reduction, and output debits
        /// are computed once per entry on its share. With shares 0.3 and 0.7 the two passes cover
        /// the whole base; the code does not check that shares add up to 1.
        /// </summary>
        public PercentualReducaoCollection PercentuaisReducao { get; set; }
        /// <summary>
        /// These tax series are read only as exclusions from the bases, and only when
        /// ReduzBaseCalculoIva is "S". CreditoPis and CreditoCofins are the exception: they are
        /// excluded from the credit base whenever Regime is "R".
        /// </summary>
        public ReceitasAno valorISS { get; set; }
        public ReceitasAno DebitoICMSSaidas { get; set; }
        public ReceitasAno DebitoICMSEntrada { get; set; }
        public ReceitasAno DebitoPisSaidas { get; set; }
        public ReceitasAno DebitoCofinsSaidas { get; set; }
        public ReceitasAno DebitoPisEntrada { get; set; }
        public ReceitasAno DebitoCofinsEntrada { get; set; }
        public ReceitasAno CreditoPisDevolucao { get; set; }
        public ReceitasAno CreditoCofinsDevolucao { get; set; }
        public ReceitasAno CreditoICMS { get; set; }
        public ReceitasAno CreditoICMSDevolucao { get; set; }
        public ReceitasAno CreditoPis { get; set; }
        public ReceitasAno CreditoCofins { get; set; }
        /// <summary>
        /// Added to the credit base alongside purchases and returns, with no exclusion of its own.
        /// </summary>
        public ReceitasAno ValoresContaCbsIbs { get; set; }

        /// <summary>
        /// CalculaDebitoSaida adds into DebitoSaidas, CalculaCreditoEntrada into CreditoEntradas
        /// and CalculaDebitosEntrada into DebitoEntradas, and CalculaIBS nets the three.
        /// </summary>
        public ReceitasAno DebitoSaidas { get; set; }
        public ReceitasAno CreditoEntradas { get; set; }
        public ReceitasAno DebitoEntradas { get; set; }

        /// <summary>
        /// A reduction of 0.6 cuts the rate by 60%, and the share scales the base; the defaults 0
        /// and 1 mean full rate on the whole base.
        /// </summary>
        decimal PercentualReducaoAliquota { get; set; }
        decimal PercentualReceitaBruta { get; set; }

        /// <summary>
        /// Running totals for the calculation memory. The debit totals take both output debits and
        /// input debits.
        /// </summary>
        ReceitasAno TotalBaseCalculoDebito { get; set; }
        ReceitasAno TotalValorDebito { get; set; }

        ReceitasAno TotalBaseCalculoCredito { get; set; }
        ReceitasAno TotalValorCredito { get; set; }

        public CalculoIBS()
        {
            PercentualReducaoAliquota = 0.0m;
            PercentualReceitaBruta = 1.0m;
            PercentuaisReducao = new PercentualReducaoCollection();

            DebitoSaidas = new ReceitasAno();
            CreditoEntradas = new ReceitasAno();
            DebitoEntradas = new ReceitasAno();
            valorISS = new ReceitasAno();

            DebitoPisSaidas = new ReceitasAno();
            DebitoCofinsSaidas = new ReceitasAno();

            DebitoPisEntrada = new ReceitasAno();
            DebitoCofinsEntrada = new ReceitasAno();

            CreditoPisDevolucao = new ReceitasAno();
            CreditoCofinsDevolucao = new ReceitasAno();

            CreditoPis = new ReceitasAno();
            CreditoCofins = new ReceitasAno();

            CreditoICMS = new ReceitasAno();
            DebitoICMSSaidas = new ReceitasAno();
            DebitoICMSEntrada = new ReceitasAno();

            CreditoICMSDevolucao = new ReceitasAno();

            ValoresContaCbsIbs = new ReceitasAno();

            TotalBaseCalculoDebito = new ReceitasAno();
            TotalValorDebito = new ReceitasAno();

            TotalBaseCalculoCredito = new ReceitasAno();
            TotalValorCredito = new ReceitasAno();
        }

        public override void Calcula()
        {
            // Se não informar percentuais de redução, supõe 100% da receita bruta
            if (PercentuaisReducao.Count() == 0)
            {
                // The default entry is added to the collection itself, so it is still there on
                // later calls.
                var PR = new PercentualReducao();
                PR.SetPercentualReceitaBruta(1.0m);
                PR.SetPercentualReducaoIBS(0m);
                this.PercentuaisReducao.Add(PR);
            }

            // Each month's debits, credits and balance finish before the next month starts.
            // Amounts are added with +=, so calling Calcula twice on one instance counts each
            // month again.
            for (var i = InicioMesApuracao; i <= 11; i++)
            {
                foreach (var PR in PercentuaisReducao)
                {
                    PercentualReceitaBruta = PR.PercentualReceitaBruta;
                    PercentualReducaoAliquota = PR.PercentualReducaoIBS;

                    // With entries (share 0.4, reduction 0.6) and (share 0.6, reduction 0), the
                    // month's output debit is the sum of two calls: 40% of the base at 40% of the
                    // rate, plus 60% of the base at the full rate.
                    CalculaDebitoSaida(i);
                }

                // Reset so that input credits and debits use the full rate and the whole base.
                PercentualReceitaBruta = 1m;
                PercentualReducaoAliquota = 0m;

                // These must run before CalculaIBS, which reads CreditoEntradas and DebitoEntradas
                // for the same month.
                CalculaCreditoEntrada(i);
                CalculaDebitosEntrada(i);

                CalculaIBS(i);
            }
        }

        /// <summary>
        /// Balances each month from the accumulators as they stand, so CalculaProdutoPorReducao has
        /// to run first for any debit or credit to be included.
        /// </summary>
        public void CalculaProduto()
        {
            for (var i = InicioMesApuracao; i <= 11; i++)
            {
                CalculaIBS(i);
            }
        }

        /// <summary>
        /// Runs debits, credits and input debits for each reduction entry without the monthly
        /// balance, each on the entry's share of the base.
        /// </summary>
        public void CalculaProdutoPorReducao()
        {
            // Se não informar percentuais de redução, supõe 100% da receita bruta
            if (PercentuaisReducao.Count() == 0)
            {
                var PR = new PercentualReducao();
                PR.SetPercentualReceitaBruta(1.0m);
                PR.SetPercentualReducaoIBS(0m);
                this.PercentuaisReducao.Add(PR);
            }

            // Unlike Calcula, credits and input debits run once per entry with that entry's share
            // and reduction, and the working values are not reset afterwards.
            for (var i = InicioMesApuracao; i <= 11; i++)
            {
                foreach (var PR in PercentuaisReducao)
                {
                    PercentualReceitaBruta = PR.PercentualReceitaBruta;
                    PercentualReducaoAliquota = PR.PercentualReducaoIBS;

                    CalculaDebitoSaida(i);
                    CalculaCreditoEntrada(i);
                    CalculaDebitosEntrada(i);
                }
            }
        }

        /// <summary>
        /// Example with Aliquota 10, gross revenue 100,000, exclusions 20,000, reduction 0.6 and
        /// share 0.5: base 80,000, rate 0.1 × 0.4 = 0.04, B = 40,000, V = 1,600.
        /// </summary>
        private void CalculaDebitoSaida(int mes)
        {
            var BC = ReceitaBrutaComercio.Valores[mes] + ReceitaBrutaIndustria.Valores[mes] + ReceitaBrutaServicos.Valores[mes];

            decimal excl = 0m;

            if ("S".Equals(this.ReduzBaseCalculoIva, StringComparison.OrdinalIgnoreCase))
            {
                excl = DebitoPisSaidas.Valores[mes] + DebitoCofinsSaidas.Valores[mes] + DebitoICMSSaidas.Valores[mes] + valorISS.Valores[mes];

                excl += ReceitaBrutaComercio.ValoresIPI[mes] + ReceitaBrutaIndustria.ValoresIPI[mes] + ReceitaBrutaComercio.ValoresIcmsST[mes] + ReceitaBrutaIndustria.ValoresIcmsST[mes];
            }

            var aliq = Imposto.Aliquota / 100.0m;

            decimal ajusteExcl = 0m;

            // Exclusions larger than the base give a base of 0, so a debit is never negative.
            if (BC - excl > 0)
            {
                BC -= excl;
            }
            else
            {
                BC = 0;
            }

            // Here the reduction applies whenever it is above zero, while the two input methods
            // also require ReducaoAliquotaPorNcm to be "S". A reduction of 1 or more makes the
            // rate 0.
            if (this.PercentualReducaoAliquota > 0)
            {
                ajusteExcl = 1.0m - this.PercentualReducaoAliquota;

                if (ajusteExcl > 0)
                {
                    aliq *= ajusteExcl;
                }
                else
                {
                    aliq = 0;
                }
            }

            var B = BC * PercentualReceitaBruta;
            var V = B * aliq;
            DebitoSaidas.Valores[mes] += V;

            // The reduction is recorded as a percentage (0.6 becomes 60), next to the effective
            // rate after reduction.
            adicionarMemoriaCalculo(mes, 0m, 0m, B,
                                           V,
                                           this.PercentualReducaoAliquota * 100.0m,
                                           aliq * 100.0m, 0, "D", "debito_saida");

            this.TotalBaseCalculoDebito.Valores[mes] += B;
            this.TotalValorDebito.Valores[mes] += V;
        }

        private void CalculaCreditoEntrada(int mes)
        {
            var BC = EntradasCreditoComercio.Valores[mes] + EntradasCreditoIndustria.Valores[mes] +
                     DevolucoesComercio.Valores[mes] + DevolucoesIndustria.Valores[mes] + ValoresContaCbsIbs.Valores[mes];

            decimal excl = 0m;

            if ("S".Equals(this.ReduzBaseCalculoIva, StringComparison.OrdinalIgnoreCase))
            {
                excl = CreditoPisDevolucao.Valores[mes] + CreditoCofinsDevolucao.Valores[mes] + CreditoICMS.Valores[mes] + CreditoICMSDevolucao.Valores[mes];
                excl += EntradasCreditoComercio.ValoresIPI[mes] + EntradasCreditoIndustria.ValoresIPI[mes] + DevolucoesComercio.ValoresIPI[mes] + DevolucoesIndustria.ValoresIPI[mes];
                excl += EntradasCreditoComercio.ValoresIcmsST[mes] + EntradasCreditoIndustria.ValoresIcmsST[mes] + DevolucoesComercio.ValoresIcmsST[mes] + DevolucoesIndustria.ValoresIcmsST[mes];
            }

            // Independent of ReduzBaseCalculoIva: with Regime "R" and ReduzBaseCalculoIva "N",
            // only the PIS and COFINS credits are excluded.
            if ("R".Equals(this.Regime, StringComparison.OrdinalIgnoreCase))
            {
                // - Se REGIME REGULAR: 
                //     - Soma PIS(5602) + COFINS(5605) na exclusão;

                excl += CreditoPis.Valores[mes] + CreditoCofins.Valores[mes];
            }

            var aliq = Imposto.Aliquota / 100.0m;

            decimal ajusteExcl = 0m;

            if (BC - excl > 0)
            {
                BC = BC - excl;
            }
            else
            {
                BC = 0;
            }

            BC = BC * PercentualReceitaBruta;

            // When called from Calcula this never fires, because the reduction was reset to 0. It
            // matters only in CalculaProdutoPorReducao.
            if (this.PercentualReducaoAliquota > 0 && "S".Equals(this.ReducaoAliquotaPorNcm, StringComparison.OrdinalIgnoreCase))
            {
                ajusteExcl = 1.0m - this.PercentualReducaoAliquota;

                if (ajusteExcl > 0)
                {
                    aliq = aliq * ajusteExcl;
                }
                else
                {
                    aliq = 0;
                }
            }

            var V = BC * aliq;

            CreditoEntradas.Valores[mes] += BC * aliq;

            adicionarMemoriaCalculo(mes, 0m, 0m, BC,
                                           V,
                                           this.PercentualReducaoAliquota * 100.0m,
                                           aliq * 100.0m, 0, "C", "credito_entrada");

            this.TotalBaseCalculoCredito.Valores[mes] += BC;
            this.TotalValorCredito.Valores[mes] += V;

        }

        /// <summary>
        /// Input debits come from the single EntradasDebito series with its own exclusions; the
        /// remaining steps follow CalculaCreditoEntrada.
        /// </summary>
        private void CalculaDebitosEntrada(int mes)
        {
            var BC = EntradasDebito.Valores[mes];

            decimal excl = 0m;

            if ("S".Equals(this.ReduzBaseCalculoIva, StringComparison.OrdinalIgnoreCase))
            {
                excl = DebitoCofinsEntrada.Valores[mes] + DebitoPisEntrada.Valores[mes] + DebitoICMSEntrada.Valores[mes] +
                       EntradasDebito.ValoresIPI[mes] + EntradasDebito.ValoresIcmsST[mes];
            }

            var aliq = Imposto.Aliquota / 100.0m;

            decimal ajusteExcl = 0m;

            if (BC - excl > 0)
            {
                BC = BC - excl;
            }
            else
            {
                BC = 0;
            }

            BC = BC * PercentualReceitaBruta;

            if (this.PercentualReducaoAliquota > 0 && "S".Equals(this.ReducaoAliquotaPorNcm, StringComparison.OrdinalIgnoreCase))
            {
                ajusteExcl = 1.0m - this.PercentualReducaoAliquota;

                if (ajusteExcl > 0)
                {
                    aliq = aliq * ajusteExcl;
                }
                else
                {
                    aliq = 0;
                }
            }

            var V = BC * aliq;

            DebitoEntradas.Valores[mes] += BC * aliq;

            adicionarMemoriaCalculo(mes, 0m, 0m, BC,
                                           V,
                                           this.PercentualReducaoAliquota * 100.0m,
                                           aliq * 100.0m, 0, "D", "debito_entrada");

            // Input debits feed the same totals as output debits, so total_debito in the memory
            // covers both.
            this.TotalBaseCalculoDebito.Valores[mes] += BC;
            this.TotalValorDebito.Valores[mes] += V;
        }

        /// <summary>
        /// Example: 1,600 + 200 − 2,000 = −200 records saldo_credor 200 and saldo_devedor 0, while
        /// a result of 300 records saldo_credor 0 and saldo_devedor 300. Only the payable reaches
        /// ValorDevedor.
        /// </summary>
        private void CalculaIBS(int mes)
        {
            var calculoAnual = DebitoSaidas.Valores[mes] + DebitoEntradas.Valores[mes] - CreditoEntradas.Valores[mes];
            var mcCredor = 0m;

            if (calculoAnual < 0)
            {
                mcCredor = calculoAnual;
                calculoAnual = 0m;
            }

            adicionarMemoriaCalculo(mes, 0m, 0m, 0m, mcCredor * (-1), 0, 0, 0, "S", "saldo_credor");
            adicionarMemoriaCalculo(mes, 0m, 0m, 0m, calculoAnual, 0, 0, 0, "S", "saldo_devedor");

            this.ValorDevedor[mes] = calculoAnual;

            // Mem. Calc. Base de Cálculo
            adicionarMemoriaCalculo(mes, 0m, 0m,
                                    TotalBaseCalculoDebito.Valores[mes],
                                    TotalValorDebito.Valores[mes],
                                    0,
                                    0,
                                    0, "D", "total_debito");

            adicionarMemoriaCalculo(mes, 0m, 0m,
                                    TotalBaseCalculoCredito.Valores[mes],
                                    TotalValorCredito.Valores[mes],
                                    0,
                                    0,
                                    0, "C", "total_credito");
        }

        /// <summary>
        /// Each JSON method serializes one monthly value array without indentation.
        /// </summary>
        public string DebitoSaidasToJson()
        {
            return JsonConvert.SerializeObject(DebitoSaidas.Valores, Formatting.None);
        }

        public string DebitoEntradasToJson()
        {
            return JsonConvert.SerializeObject(DebitoEntradas.Valores, Formatting.None);
        }

        public string CreditoEntradasToJson()
        {
            return JsonConvert.SerializeObject(CreditoEntradas.Valores, Formatting.None);
        }
    }
}
