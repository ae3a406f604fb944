using System;
using Newtonsoft.Json;

namespace Renrator.Escrita.Tax.Planning
{
	/// <summary>
	/// Classe para calculo da CBS
	/// </summary>
	public class CalculoCBS : CalculoImposto
	{
        //PERCENTUAIS DE REDUÇÃO NA RECEITA BRUTA
        public PercentualReducaoCollection PercentuaisReducao { get; set; }
			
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

        public ReceitasAno ValoresContaCbsIbs { get; set; }

        public ReceitasAno DebitoSaidas { get; set; }
        public ReceitasAno CreditoEntradas { get; set; }  
        public ReceitasAno DebitoEntradas { get; set; }  

        private decimal PercentualReducaoAliquota { get; set; }
        private decimal PercentualReceitaBruta { get; set; }
        
        private ReceitasAno TotalBaseCalculoDebito { get; set; }
        private ReceitasAno TotalValorDebito { get; set; }
	    private ReceitasAno TotalBaseCalculoCredito { get; set; }
	    private ReceitasAno TotalValorCredito { get; set; }
	   

	    /// <summary>
		/// Construtor
        /// </summary>
		public CalculoCBS():base()
		{
            PercentualReducaoAliquota = new decimal(0.0);
            PercentualReceitaBruta = new decimal(1.0);
            PercentuaisReducao = new PercentualReducaoCollection();

            DebitoSaidas = new ReceitasAno();
			CreditoEntradas = new ReceitasAno();
			DebitoEntradas = new ReceitasAno();

            valorISS = new ReceitasAno();

			DebitoPisSaidas = new ReceitasAno ();
			DebitoCofinsSaidas = new ReceitasAno ();
			DebitoPisEntrada = new ReceitasAno ();
			DebitoCofinsEntrada = new ReceitasAno ();
			CreditoPisDevolucao = new ReceitasAno ();
			CreditoCofinsDevolucao = new ReceitasAno ();
			CreditoPis = new ReceitasAno ();
			CreditoCofins = new ReceitasAno ();
			CreditoICMS = new ReceitasAno();
			DebitoICMSSaidas = new ReceitasAno ();
			DebitoICMSEntrada = new ReceitasAno ();
			CreditoICMSDevolucao = new ReceitasAno ();

			ValoresContaCbsIbs = new ReceitasAno ();

            TotalBaseCalculoDebito = new ReceitasAno();
            TotalValorDebito = new ReceitasAno();
            TotalBaseCalculoCredito = new ReceitasAno();
            TotalValorCredito = new ReceitasAno();
        }
		
		/// <summary>
		/// Calcula CBS mensal para apuração de Lucro Presumido / Real
		/// </summary>
		public override void Calcula()
		{
            //VERIFICA SE PODE CONTINUAR
			if (this.PercentuaisReducao.Count () == 0) {

                // With no reduction configured, one default entry (full gross revenue, no
                // reduction) is added so the loop below always runs once; it stays in the
                // collection after this call.
                PercentualReducao presuncao = new PercentualReducao ();
                presuncao.SetPercentualReceitaBruta (1);
				presuncao.SetPercentualReducaoIBS (0);
				
				this.PercentuaisReducao.Add (presuncao);
			}
				
			// Months are 0-based indexes 0..11 into the twelve-slot arrays, so InicioMesApuracao
			// must be within 0..11; months before it keep whatever earlier runs left.
			for (int mes = this.InicioMesApuracao; mes <= 11 ;mes++) {

				foreach (PercentualReducao percentual in this.PercentuaisReducao) {
					
                    // These fields carry the current entry's percentages into CalculaDebitoSaida;
                    // the debit methods read them rather than taking parameters.
                    PercentualReceitaBruta = percentual.PercentualReceitaBruta;
					PercentualReducaoAliquota = percentual.PercentualReducaoCBS;

                    //PARA CADA PRESUNÇÃO DEFINIDA EM ALTERNATIVA FARÁ O CALCULO DO DEBITO E CREDITO DE SAIDAS ANTEPARA O VALOR DA RECEITA TOTAL
                    CalculaDebitoSaida(mes);
				}

                // Reset before the credit and entry-debit steps, so those two run on the whole base
                // without any per-entry reduction.
                PercentualReceitaBruta = new decimal (1);
                PercentualReducaoAliquota = new decimal (0);

                // Order matters: CalculaCBS reads the accumulated debit and credit totals for this
                // month, so both must be added first.
                CalculaCreditoEntrada (mes);
				CalculaDebitosEntrada (mes);
				CalculaCBS (mes);
			}
		}

        /// <summary>
        /// Calcula somente o saldo mensal da CBS.
        /// </summary>
        public void CalculaProduto()
		{   
			// Only rebuilds the balance from debits and credits already accumulated; it computes
			// no new debit or credit.
			for (int mes = this.InicioMesApuracao; mes <= 11 ;mes++) {

                CalculaCBS(mes);
            }
		}

        public void CalculaProdutoPorReducao()
        {
            if (PercentuaisReducao.Count() == 0)
            {
                PercentualReducao presuncao = new PercentualReducao();
                presuncao.SetPercentualReceitaBruta(1);
                presuncao.SetPercentualReducaoIBS(0);

                PercentuaisReducao.Add(presuncao);
            }

            for (int mes = InicioMesApuracao; mes <= 11; mes++)
            {
                // Unlike Calcula, credits and entry debits are computed for each reduction entry,
                // each on the entry's share of the base and with its reduction.
                foreach (PercentualReducao percentual in PercentuaisReducao)
                {
                    PercentualReceitaBruta = percentual.PercentualReceitaBruta;
                    PercentualReducaoAliquota = percentual.PercentualReducaoCBS;

                    //PARA CADA PRESUNÇÃO DEFINIDA EM ALTERNATIVA FARÁ O CALCULO DO DEBITO E CREDITO DE SAIDAS ANTEPARA O VALOR DA RECEITA TOTAL
                    CalculaDebitoSaida(mes);
                    CalculaCreditoEntrada(mes);
                    CalculaDebitosEntrada(mes);
                }
            }
        }

        /// <summary>
		/// Calcula debito para de nas saidas dos produtos
        /// </summary>
        /// <param name="mes">Mes.</param>
        private void CalculaDebitoSaida(int mes)
		{
            //INCLUI TODAS AS RECEITAS
			decimal ReceitaTotal = this.ReceitaBrutaComercio.Valores[mes] + this.ReceitaBrutaIndustria.Valores[mes] + this.ReceitaBrutaServicos.Valores[mes];

            // Taxes excluded from the base only when ReduzBaseCalculoIva is "S" (any case);
            // otherwise the full revenue is taxed.
            decimal totalSaidasRegra = 0;

            if ("S".Equals(ReduzBaseCalculoIva, StringComparison.OrdinalIgnoreCase))
			{
                //SE SIM RETIRA OS IMPOSTOS DA BASE
                totalSaidasRegra = this.DebitoPisSaidas.Valores[mes] + this.DebitoCofinsSaidas.Valores[mes] + this.DebitoICMSSaidas.Valores[mes] + this.valorISS.Valores[mes];
                totalSaidasRegra += this.ReceitaBrutaComercio.ValoresIPI[mes] + this.ReceitaBrutaIndustria.ValoresIPI[mes] + this.ReceitaBrutaComercio.ValoresIcmsST[mes] + this.ReceitaBrutaIndustria.ValoresIcmsST[mes];
            }
			
			decimal aliquotaDebitoSaida = this.Imposto.Aliquota / 100;
			decimal percentualReducao = 0;

            // The base is floored at zero: excluded taxes larger than the revenue give no debit
            // instead of a negative one.
            if (ReceitaTotal - totalSaidasRegra > 0)
            {
                ReceitaTotal = ReceitaTotal - totalSaidasRegra;
            }
            else
            {
                ReceitaTotal = 0;
            }


            // PercentualReducaoAliquota is a fraction: 0.6 leaves 40% of the rate, e.g. a 9% rate
            // becomes 3.6%; 1 or more zeroes the rate.
            if (this.PercentualReducaoAliquota > 0)
			{
				//EXCLUI ALÍQUOTA DE REDUÇÃO DO DÉBITO
                percentualReducao = 1 - this.PercentualReducaoAliquota;

                if (percentualReducao > 0) {
					aliquotaDebitoSaida = aliquotaDebitoSaida * percentualReducao;
				} else {
                    aliquotaDebitoSaida = 0;
				}
			}

            // PercentualReceitaBruta scales the base, e.g. revenue 1000 at 0.32 gives a base of
            // 320.
            decimal BaseCalculoReceita = ReceitaTotal * PercentualReceitaBruta;			
			decimal ValorDebito = BaseCalculoReceita * aliquotaDebitoSaida;

            //INCLUI NA PROPRIEDADE O DEBITO DA RECEITA DE SAIDAS
            this.DebitoSaidas.Valores[mes] = this.DebitoSaidas.Valores[mes] + ValorDebito;

            // Records the reduction and the effective rate as percentages (fraction × 100).
            this.adicionarMemoriaCalculo(mes, 0, 0, BaseCalculoReceita, ValorDebito, this.PercentualReducaoAliquota * 100, aliquotaDebitoSaida*100, 0, "D", "debito_saida");

            this.TotalBaseCalculoDebito.Valores[mes] = this.TotalBaseCalculoDebito.Valores[mes] + BaseCalculoReceita;
            this.TotalValorDebito.Valores[mes] = this.TotalValorDebito.Valores[mes] + ValorDebito;
        }

        /// <summary>
        /// Calcula os creditos de entradas e devoluções
        /// </summary>
        /// <param name="mes">Mes.</param>
        private void CalculaCreditoEntrada(int mes)
		{
            //COMERCIO + INDUSTRIA + ENTRADAS + DEVOLUÇÕES + CBS
			decimal totalEntrada = this.EntradasCreditoComercio.Valores[mes] + this.EntradasCreditoIndustria.Valores[mes] + this.DevolucoesComercio.Valores[mes]+ this.DevolucoesIndustria.Valores[mes] + this.ValoresContaCbsIbs.Valores[mes];

			//TOTAIS DE CREDITOS EXISTENTES NA ESCRITA, GERALMENTE NÃO INLCUSO NO ENTRADAS E DEVOLUÇÕES.
            decimal totalEntradaRegra = 0;
		
			if ("S".Equals(ReduzBaseCalculoIva , StringComparison.OrdinalIgnoreCase)) {
                totalEntradaRegra = this.CreditoPisDevolucao.Valores [mes] + this.CreditoCofinsDevolucao.Valores [mes] + this.CreditoICMS.Valores [mes] + this.CreditoICMSDevolucao.Valores [mes];
                totalEntradaRegra = totalEntradaRegra + this.EntradasCreditoComercio.ValoresIPI[mes]+ this.EntradasCreditoIndustria.ValoresIPI[mes]+ this.DevolucoesComercio.ValoresIPI[mes]+ this.DevolucoesIndustria.ValoresIPI[mes];
                totalEntradaRegra = totalEntradaRegra + this.EntradasCreditoComercio.ValoresIcmsST[mes]+ this.EntradasCreditoIndustria.ValoresIcmsST[mes] + this.DevolucoesComercio.ValoresIcmsST[mes] + this.DevolucoesIndustria.ValoresIcmsST[mes];
            }

			// Under regime "R" the PIS and COFINS credits are also taken out of the credit base.
			if ("R".Equals(Regime, StringComparison.OrdinalIgnoreCase)) {
				totalEntradaRegra = totalEntradaRegra + this.CreditoPis.Valores [mes] + this.CreditoCofins.Valores [mes];
			}

			decimal aliquotaCreditoEntrada = this.Imposto.Aliquota/100;
			decimal percentualReducao = 0;

            if (totalEntrada - totalEntradaRegra > 0)
            {
                totalEntrada = totalEntrada - totalEntradaRegra;
            }
            else
            {
                totalEntrada = 0;
            }

            totalEntrada = totalEntrada * PercentualReceitaBruta;

            //EXISTE ALIQUOTA DE REDUÇÃO DO CRÉDITO
            if (this.PercentualReducaoAliquota > 0 && "S".Equals(ReducaoAliquotaPorNcm, StringComparison.OrdinalIgnoreCase))
            {
                //EXCLUI ALÍQUOTA DE REDUÇÃO DO CRÉDITO
                percentualReducao = 1 - this.PercentualReducaoAliquota;

                if (percentualReducao > 0)
                {
                    aliquotaCreditoEntrada = aliquotaCreditoEntrada * percentualReducao;
                }
                else
                {
                    aliquotaCreditoEntrada = 0;
                }
            }

            //CALCULO
            decimal valorCreditoEntrada = totalEntrada * aliquotaCreditoEntrada;

            //INCLUI NA PROPRIEDADE
            this.CreditoEntradas.Valores[mes] = this.CreditoEntradas.Valores[mes] + valorCreditoEntrada;

            this.adicionarMemoriaCalculo(mes, 0, 0, totalEntrada, valorCreditoEntrada, this.PercentualReducaoAliquota * 100, (aliquotaCreditoEntrada) * 100, 0, "C", "credito_entrada");
            this.TotalBaseCalculoCredito.Valores[mes] = this.TotalBaseCalculoCredito.Valores[mes] + totalEntrada;
            this.TotalValorCredito.Valores[mes] = this.TotalValorCredito.Valores[mes] + valorCreditoEntrada;
        }

        /// <summary>
        /// Calcula debitos de entradas
        /// </summary>
        /// <param name="mes">Mes.</param>
        private void CalculaDebitosEntrada(int mes)
		{
            //DEBITOS DE ENTRADAS - CBS LEG.
			decimal debitosEntradas = this.EntradasDebito.Valores [mes];

            //DEBITOS SOBRE ENTRADAS VALOR PURO
            decimal debitosEntradasRegra = 0;

            if ("S".Equals(ReduzBaseCalculoIva , StringComparison.OrdinalIgnoreCase)) {
                //SE SIM O VALOR PURO RETIRA IMPOSTOS
                debitosEntradasRegra = this.DebitoCofinsEntrada.Valores [mes] + this.DebitoPisEntrada.Valores [mes] + this.DebitoICMSEntrada.Valores [mes] + this.EntradasDebito.ValoresIPI[mes] + this.EntradasDebito.ValoresIcmsST[mes];
            }

			decimal aliquotaDebitoEntradas = this.Imposto.Aliquota/100;
			decimal percentualReducao = 0;

            // Floored at zero like the other bases.
            if (debitosEntradas - debitosEntradasRegra > 0)
            {
                debitosEntradas = debitosEntradas - debitosEntradasRegra;
            }
            else
            {
                debitosEntradas = 0;
            }

            debitosEntradas = debitosEntradas * PercentualReceitaBruta;

            //EXISTE ALIQUOTA DE REDUÇÃO
            if (this.PercentualReducaoAliquota > 0 && "S".Equals(ReducaoAliquotaPorNcm, StringComparison.OrdinalIgnoreCase))
            {
                //EXCLUI ALÍQUOTA DE REDUÇÃO DO DÉBITO
                percentualReducao = 1 - this.PercentualReducaoAliquota;

                if (percentualReducao > 0)
                {
                    aliquotaDebitoEntradas = aliquotaDebitoEntradas * percentualReducao;
                }
                else
                {
                    aliquotaDebitoEntradas = 0;
                }
            }

			decimal debitoEntradas = debitosEntradas * aliquotaDebitoEntradas;

            //INCLUI NA PROPRIEDADE
            this.DebitoEntradas.Valores[mes] = this.DebitoEntradas.Valores[mes] + debitoEntradas;

            this.adicionarMemoriaCalculo(mes, 0, 0, debitosEntradas, debitoEntradas, this.PercentualReducaoAliquota * 100, (aliquotaDebitoEntradas) * 100, 0, "D", "debito_entrada");
            this.TotalBaseCalculoDebito.Valores[mes] = this.TotalBaseCalculoDebito.Valores[mes] + debitosEntradas;
            this.TotalValorDebito.Valores[mes] = this.TotalValorDebito.Valores[mes] + debitoEntradas;
        }
		
		/// <summary>
		/// Calcula o saldo devedor ou credor da CBS mensal.
		/// </summary>
		private void CalculaCBS(int mes)
		{
            //CBS A RECOLHER - DEBITO - CREDITO DE ENTRADAS
			decimal ValorDevedor = this.DebitoSaidas.Valores[mes] + this.DebitoEntradas.Valores[mes] - this.CreditoEntradas.Valores[mes];

			decimal ValorCredor = 0;

			if(ValorDevedor < 0)
			{
                //SE O VALOR FOR NEGATIVO, JOGA NOS CREDORES
				ValorCredor = ValorDevedor;
                //ZERA O VALOR DO DEVEDOR
				ValorDevedor = 0;
			}

            // The creditor balance is kept negative internally, so it is negated to log a positive
            // amount.
            this.adicionarMemoriaCalculo(mes, 0, 0, 0, ValorCredor*(-1), 0, 0, 0, "S", "saldo_credor");
            this.adicionarMemoriaCalculo(mes, 0, 0, 0, ValorDevedor, 0, 0, 0, "S", "saldo_devedor");

            // Only the debtor balance is stored; a creditor balance is not carried to the next
            // month.
            this.ValorDevedor[mes] = ValorDevedor;

            // The totals logged are the ones accumulated for this month across all steps.
            this.adicionarMemoriaCalculo(mes, 0, 0, this.TotalBaseCalculoDebito.Valores[mes], this.TotalValorDebito.Valores[mes], 0, 0, 0, "D", "total_debito");
            this.adicionarMemoriaCalculo(mes, 0, 0, this.TotalBaseCalculoCredito.Valores[mes], this.TotalValorCredito.Valores[mes], 0, 0, 0, "C", "total_credito");
        }

        /// <summary>
        /// Debitos de saidas em JSON
        /// </summary>
		public string DebitoSaidasToJson()
		{ 
			// Serializes all twelve months, including those before the start month.
			return JsonConvert.SerializeObject(this.DebitoSaidas.Valores);
		}

        /// <summary>
        /// Debitos de entradas em JSON
        /// </summary>
		public string DebitoEntradasToJson()
		{ 
			return JsonConvert.SerializeObject(this.DebitoEntradas.Valores);
		}

        /// <summary>
        /// Credito de Entradas em JSON
        /// </summary>
        public string CreditoEntradasToJson()
		{ 
			return JsonConvert.SerializeObject(this.CreditoEntradas.Valores);
		}
	}
}
