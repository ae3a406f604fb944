/*
 * Splits effective rates into per-tax rates. Federal rates are Faixa shares times AliquotaEfetiva,
 * and ICMS, ISS and IBS are FaixaEstadual shares times AliquotaEfetivaEstadual, each divided by
 * 100; the results are copied into Percentuais. An ISS rate above 5 may be capped at 5, with the
 * excess spread over other taxes in RedistribuicaoISS. The constructor does not create Faixa or
 * FaixaEstadual, so callers must set them and both rates first.
 */
using System;

namespace Renrator.Escrita.Tax.Planning
{
    class PercentuaisReparticao
    {
        public int Ano { get; set; }
        public string TipoAnexo { get; set; }
        public long AnexoId { get; set; }
        public long SecaoId { get; set; }
        public long TabelaId { get; set; }
        public decimal IRPJ { get; set; }
        public decimal CSLL { get; set; }
        public decimal PIS { get; set; }
        public decimal COFINS { get; set; }
        public decimal INSS { get; set; }
        public decimal IPI { get; set; }
        public decimal ICMS { get; set; }
        public decimal ISS { get; set; }
        public decimal IBS { get; set; }
        public decimal CBS { get; set; }
        public PercentuaisReparticaoValores Percentuais { get; set; }
        public PercentuaisReparticaoValores RedistribuicaoISS { get; set; }

        public Faixa Faixa { get; set; }
        public Faixa FaixaEstadual { get; set; }

        public decimal AliquotaEfetiva { get; set; }
        public decimal AliquotaEfetivaEstadual { get; set; }

        public PercentuaisReparticao() {
            this.Percentuais = new PercentuaisReparticaoValores();
            this.RedistribuicaoISS = new PercentuaisReparticaoValores();
        }

        /// <summary>
        /// Needs both Faixa and FaixaEstadual. For example, PercentualISS 50 with
        /// AliquotaEfetivaEstadual 14 gives ISS 7.
        /// </summary>
        public void Calcular()  {

            IRPJ = Faixa.PercentualIRPJ * this.AliquotaEfetiva / 100;
            CSLL = Faixa.PercentualCSLL * this.AliquotaEfetiva / 100;
            PIS = Faixa.PercentualPIS * this.AliquotaEfetiva / 100;
            COFINS = Faixa.PercentualCOFINS * this.AliquotaEfetiva / 100;
            INSS = Faixa.PercentualINSS * this.AliquotaEfetiva / 100;
            IPI = Faixa.PercentualIPI * this.AliquotaEfetiva / 100;
            CBS = Faixa.PercentualCBS * this.AliquotaEfetiva / 100;
            ICMS = FaixaEstadual.PercentualICMS * this.AliquotaEfetivaEstadual / 100;
            ISS =  FaixaEstadual.PercentualISS * this.AliquotaEfetivaEstadual / 100;
            IBS = FaixaEstadual.PercentualIBS * this.AliquotaEfetivaEstadual / 100;

            if (TipoAnexo == "I" || TipoAnexo == "A") {
                distribuiAliquotaISS();
            }

            Percentuais.IRPJ = IRPJ;
            Percentuais.CSLL = CSLL;
            Percentuais.PIS = PIS;
            Percentuais.COFINS = COFINS;
            Percentuais.INSS = INSS;
            Percentuais.IPI = IPI;
            Percentuais.ICMS = ICMS;
            Percentuais.ISS = ISS;
            Percentuais.IBS = IBS;
            Percentuais.CBS = CBS;
        }

        /// <summary>
        /// Recomputes only the federal rates. ICMS, ISS, IBS and their Percentuais entries keep
        /// their earlier values.
        /// </summary>
        public void CalcularFederal() {

            IRPJ = Faixa.PercentualIRPJ * this.AliquotaEfetiva / 100;
            CSLL = Faixa.PercentualCSLL * this.AliquotaEfetiva / 100;
            PIS = Faixa.PercentualPIS * this.AliquotaEfetiva / 100;
            COFINS = Faixa.PercentualCOFINS * this.AliquotaEfetiva / 100;
            INSS = Faixa.PercentualINSS * this.AliquotaEfetiva / 100;
            IPI = Faixa.PercentualIPI * this.AliquotaEfetiva / 100;
            CBS = Faixa.PercentualCBS * this.AliquotaEfetiva / 100;

            Percentuais.IRPJ = IRPJ;
            Percentuais.CSLL = CSLL;
            Percentuais.PIS = PIS;
            Percentuais.COFINS = COFINS;
            Percentuais.INSS = INSS;
            Percentuais.IPI = IPI;
            Percentuais.CBS = CBS;
        }

        /// <summary>
        /// Recomputes ICMS, ISS and IBS without the ISS cap; DistribuiExcedenteAliquotaISS applies
        /// it afterwards.
        /// </summary>
        public void CalcularEstadual()  {

            ICMS = FaixaEstadual.PercentualICMS * this.AliquotaEfetivaEstadual / 100;
            ISS = FaixaEstadual.PercentualISS * this.AliquotaEfetivaEstadual / 100;
            IBS = FaixaEstadual.PercentualIBS * this.AliquotaEfetivaEstadual / 100;

            Percentuais.ICMS = ICMS;
            Percentuais.ISS = ISS;
            Percentuais.IBS = IBS;
        }

        /// <summary>
        /// Applies the cap whatever TipoAnexo is, then refreshes only Percentuais.ISS.
        /// </summary>
        public void DistribuiExcedenteAliquotaISS() {
            distribuiAliquotaISS();
            Percentuais.ISS = ISS;
        }

        /// <summary>
        /// Rates of 5 or less pass unchanged, and so does any AnexoId/SecaoId pair outside the
        /// three branches, even above 5. Each branch's factors add up to 1, so the whole excess is
        /// spread. For example, ISS 7 with AnexoId 4 and Ano below 2027 leaves an excess of 2,
        /// split as IRPJ 0.6266, CSLL 0.64, COFINS 0.6026 and PIS 0.1308. The split lands only in
        /// RedistribuicaoISS.
        /// </summary>
        private void distribuiAliquotaISS() {
            if (this.ISS <= 5) {
                return;
            }

            decimal diferenca = ISS - 5;
            Boolean isAnexoIIISecao03 = AnexoId == 2 && SecaoId == 4;
            Boolean isAnexoIII = AnexoId == 3;
            Boolean isAnexoIV = AnexoId == 4;

            if (isAnexoIIISecao03) {
                ISS = 5;
                RedistribuicaoISS.IRPJ = diferenca * 0.0809m;
                RedistribuicaoISS.CSLL = diferenca * 0.0515m;
                RedistribuicaoISS.INSS = diferenca * 0.5514m;
                RedistribuicaoISS.IPI = diferenca * 0.1103m;
                RedistribuicaoISS.COFINS = diferenca * 0.1693m;
                RedistribuicaoISS.PIS = diferenca * 0.0366m;
            } else if (isAnexoIII) {
                ISS = 5;
                RedistribuicaoISS.IRPJ = diferenca * 0.0602m;
                RedistribuicaoISS.CSLL = diferenca * 0.0526m;
                RedistribuicaoISS.INSS = diferenca * 0.6526m;
                // From Ano 2027, one CBS factor of 0.2346 replaces COFINS 0.1928 plus PIS 0.0418.
                // RedistribuicaoISS is never reset, so fields set by an earlier call remain.
                if (this.Ano >= 2027) {
                    RedistribuicaoISS.CBS = diferenca * 0.2346m;
                } else {
                    RedistribuicaoISS.COFINS = diferenca * 0.1928m;
                    RedistribuicaoISS.PIS = diferenca * 0.0418m;
                }
            } else if (isAnexoIV) {
                ISS = 5;
                RedistribuicaoISS.IRPJ = diferenca * 0.3133m;
                RedistribuicaoISS.CSLL = diferenca * 0.32m;
                if (this.Ano >= 2027) {
                    RedistribuicaoISS.CBS = diferenca * 0.3667m;
                } else {
                    RedistribuicaoISS.COFINS = diferenca * 0.3013m;
                    RedistribuicaoISS.PIS = diferenca * 0.0654m;
                }
            }
        }

    }
}
