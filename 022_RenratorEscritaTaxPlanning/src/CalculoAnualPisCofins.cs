using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
namespace Renrator.Escrita.Tax.Planning
{
	/// <summary>
	///     <para>The Calculo anual pis cofins class.</para>
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	public class CalculoAnualPisCofins : CalculoImposto
	{
		/// <summary>
		/// array de valores calculo debito saídas.
		/// </summary>
		private decimal[] DebitoSaidas {get; set; }

		/// <summary>
		/// array de valores calculo debito entradas.
		/// </summary>
		private decimal[] DebitoEntradas { get; set; }

		/// <summary>
		/// array de valores calculo credito devoluções.
		/// </summary>
		private decimal[] CreditoDevolucao { get; set; }

		/// <summary>
		/// array de valores calculo credito entradas.
		/// </summary>
		private decimal[] CreditoEntradas { get; set; }

		//VALORES IMPORTACAO
		public Imposto ImpostoImportacao { get; set;}

		//VALORES ISS
		public ReceitasAno valorISS { get; set; }

		//VALORES ICMS
		public ReceitasAno DebitoICMSSaidas { get; set; }

		public ReceitasAno DebitoICMSEntrada { get; set; }

		public ReceitasAno CreditoICMSDevolucao { get; set; }

		public ReceitasAno CreditoICMS { get; set; }		

        /// <summary>
        /// Plain per-month running totals, not arrays; Calcula resets them at the start of each
        /// month.
        /// </summary>
        private decimal TotalBaseCalculoDebito { get; set; }
        private decimal TotalValorDebito { get; set; }
        private decimal TotalBaseCalculoCredito { get; set; }
        private decimal TotalValorCredito { get; set; }

        /// <summary>
		///     <para>Initializes a new instance of the <see cref="CalculoAnualPisCofins"/> class.</para>
		/// </summary>
		public CalculoAnualPisCofins()
		{
			DebitoSaidas = new decimal[12];
			DebitoEntradas = new decimal[12];
			CreditoDevolucao = new decimal[12];
			CreditoEntradas = new decimal[12];

			this.ImpostoImportacao = new Imposto ();

			this.valorISS = new ReceitasAno();			

			this.CreditoICMSDevolucao = new ReceitasAno();
			this.CreditoICMS = new ReceitasAno();

			this.DebitoICMSSaidas = new ReceitasAno();
			this.DebitoICMSEntrada = new ReceitasAno();

            TotalBaseCalculoDebito = 0;
            TotalValorDebito = 0;
            TotalBaseCalculoCredito = 0;
            TotalValorCredito = 0;
        }

		/// <summary>
		/// Calcula pis e cofins cumulativo mensal.
		/// </summary>
		public override void Calcula()
		{
			// Always covers all twelve months, unlike the CBS calculation, which starts at
			// InicioMesApuracao.
			for (int i = 0; i <= 11; i++)
			{
                TotalBaseCalculoDebito = 0;
                TotalValorDebito = 0;
                TotalBaseCalculoCredito = 0;
                TotalValorCredito = 0;

                // The four steps must run before CalculaSaldoDevedor, which reads their per-month
                // arrays and totals.
                CalculaDebitosSaidas(i);
				CalculaDebitoEntradas(i);
				CalculaDevolucao(i);
				CalculaCreditoEntradas(i);

				CalculaSaldoDevedor(i);
            }
		}
		
		/// <summary>
		/// Calcula debito para de nas saidas dos produtos.
		/// </summary>
		/// <param name="mes">Mes.</param>
		private void CalculaDebitosSaidas(int mes)
		{
			decimal receitaTotal = this.ReceitaBrutaComercio.Valores [mes] + this.ReceitaBrutaIndustria.Valores [mes] + this.ReceitaBrutaServicos.Valores [mes];

			decimal valoresIPI = this.ReceitaBrutaComercio.ValoresIPI [mes] + this.ReceitaBrutaIndustria.ValoresIPI [mes];
			decimal valoresICMSST = this.ReceitaBrutaComercio.ValoresIcmsST [mes] + this.ReceitaBrutaIndustria.ValoresIcmsST [mes];

			decimal icmsSaidas = this.DebitoICMSSaidas.Valores [mes];

            decimal issSaidas = this.valorISS.Valores[mes];
			
			// No floor at zero here: if IPI, ICMS-ST, ICMS and ISS exceed revenue, the debit comes
			// out negative.
			receitaTotal = receitaTotal - valoresIPI - valoresICMSST - icmsSaidas - issSaidas; //EXCLUI IPI DO DEBITO

			this.DebitoSaidas [mes] = receitaTotal * ( this.Imposto.Aliquota / 100);

            this.adicionarMemoriaCalculo (mes, 0, 0, receitaTotal, this.DebitoSaidas [mes], 0, this.Imposto.Aliquota, 0, "D", "debito_saida");    

            this.TotalBaseCalculoDebito = this.TotalBaseCalculoDebito + receitaTotal;
            this.TotalValorDebito = this.TotalValorDebito + this.DebitoSaidas[mes];
        }
		
		/// <summary>
        /// Calcula debito para de nas entradas dos produtos.
        /// </summary>
        /// <param name="mes">Mes.</param>
        private void CalculaDebitoEntradas(int mes)
		{
			decimal debitoEntradas = this.EntradasDebito.Valores [mes] - (this.EntradasDebito.ValoresIPI [mes] + this.EntradasDebito.ValoresIcmsST [mes]); //EXCLUI IPI DO DEBITO

			decimal debitoEntradasICMS = this.DebitoICMSEntrada.Valores [mes];
			
			// Uses the import tax rate, not Imposto. The logged base is the amount net of ICMS,
			// the same amount the debit was computed on.
			this.DebitoEntradas [mes] = (debitoEntradas - debitoEntradasICMS) * (this.ImpostoImportacao.Aliquota /100);

            this.adicionarMemoriaCalculo (mes, 0, 0, debitoEntradas - debitoEntradasICMS, this.DebitoEntradas [mes], 0, this.ImpostoImportacao.Aliquota, 0, "D", "debito_entrada");
            
			this.TotalBaseCalculoDebito = this.TotalBaseCalculoDebito + (debitoEntradas - debitoEntradasICMS);
            this.TotalValorDebito = this.TotalValorDebito + this.DebitoEntradas[mes];
        }
		
		/// <summary>
        /// Calcula credito sobre devolucoes dos produtos.
        /// </summary>
        /// <param name="mes">Mes.</param>
        private void CalculaDevolucao(int mes)
		{
			//EXTRAI IPI
			decimal devolucoesComercio = this.DevolucoesComercio.Valores [mes] - (this.DevolucoesComercio.ValoresIPI [mes] + this.DevolucoesComercio.ValoresIcmsST [mes]); 

			decimal devolucoesIndustria = this.DevolucoesIndustria.Valores [mes] - (this.DevolucoesIndustria.ValoresIPI [mes] + this.DevolucoesIndustria.ValoresIcmsST [mes]);

			decimal creditoICMSDevolucao = this.CreditoICMSDevolucao.Valores [mes];

			// Example: returns 1000 − IPI/ST 100 − ICMS credit 170 = base 730; at 3% this is a
			// credit of 21.9.
			decimal creditoDevolucao =  devolucoesComercio + devolucoesIndustria - creditoICMSDevolucao;

            decimal credito = creditoDevolucao * (this.Imposto.Aliquota / 100);

			this.CreditoDevolucao [mes] = credito;

			this.adicionarMemoriaCalculo (mes, 0, 0, creditoDevolucao, this.CreditoDevolucao[mes], 0, this.Imposto.Aliquota, 0, "C", "credito_entrada_devolucao");

            this.TotalBaseCalculoCredito = this.TotalBaseCalculoCredito + creditoDevolucao;
            this.TotalValorCredito = this.TotalValorCredito + this.CreditoDevolucao[mes];
        }
		
		/// <summary>
		/// Calcula credito sobre entradas dos produtos.
		/// </summary>
		/// <param name="mes">Mes.</param>
		private void CalculaCreditoEntradas(int mes)
		{
			// Entry credits exist only under regime "R"; otherwise CreditoEntradas stays 0 for the
			// month.
			if("R".Equals( this.Regime ,StringComparison.OrdinalIgnoreCase))
			{
				decimal entradasCreditoComercio = this.EntradasCreditoComercio.Valores [mes] + this.EntradasCreditoIndustria.Valores [mes];

				decimal entradasCreditoIpi = this.EntradasCreditoComercio.ValoresIPI [mes] + this.EntradasCreditoIndustria.ValoresIPI [mes];

				decimal entradasCreditoIcmsST = this.EntradasCreditoComercio.ValoresIcmsST [mes] + this.EntradasCreditoIndustria.ValoresIcmsST [mes];

				decimal entradasCreditoIcms = this.CreditoICMS.Valores[mes];

				entradasCreditoComercio = entradasCreditoComercio - entradasCreditoIpi - entradasCreditoIcmsST - entradasCreditoIcms;

				this.CreditoEntradas [mes] = entradasCreditoComercio * (this.Imposto.Aliquota / 100);

				this.adicionarMemoriaCalculo (mes, 0, 0, entradasCreditoComercio, this.CreditoEntradas [mes], 0, this.Imposto.Aliquota, 0, "C", "credito_entrada");

                this.TotalBaseCalculoCredito = this.TotalBaseCalculoCredito + entradasCreditoComercio;
                this.TotalValorCredito = this.TotalValorCredito + this.CreditoEntradas[mes];
            }
		}
		
		/// <summary>
		/// Calcula saldo devedor ou credor para pis e cofins cumulativo mensal.
		/// </summary>
		private void CalculaSaldoDevedor(int mes)
		{
			decimal ValorDevedor = this.DebitoSaidas[mes] + this.DebitoEntradas[mes] - this.CreditoDevolucao[mes];

			// Checked again so the entry credit is subtracted only under "R", matching
			// CalculaCreditoEntradas.
			if ("R".Equals (Regime, StringComparison.OrdinalIgnoreCase)) {
				ValorDevedor = ValorDevedor - this.CreditoEntradas [mes];
			}

			decimal ValorCredor = 0;
			
			// A negative result becomes the creditor balance and the debtor balance becomes zero;
			// only the debtor amount is stored.
			if(ValorDevedor < 0)
			{
				ValorCredor = ValorDevedor;
				ValorDevedor = 0;
			}

            this.adicionarMemoriaCalculo(mes, 0, 0, 0, ValorCredor*(-1), 0,0, 0, "S", "saldo_credor");
			this.adicionarMemoriaCalculo(mes, 0, 0, 0, ValorDevedor, 0, 0, 0, "S", "saldo_devedor");

			this.ValorDevedor [mes] = ValorDevedor;

            this.adicionarMemoriaCalculo(mes, 0, 0, this.TotalBaseCalculoDebito, this.TotalValorDebito, 0, 0, 0, "D", "total_debito");
            this.adicionarMemoriaCalculo(mes, 0, 0, this.TotalBaseCalculoCredito, this.TotalValorCredito, 0, 0, 0, "C", "total_credito");
        }

        /// <summary>
        /// Debito de saidas em JSON
        /// </summary>
        /// <returns>o que será retornado.</returns>
		public string DebitoSaidaToJson()
		{ 
			return JsonConvert.SerializeObject(this.DebitoSaidas);
		}

        /// <summary>
        /// Debitos de entradas em JSON
        /// </summary>
        /// <returns>o que será retornado.</returns>
		public string DebitoEntradaToJson()
		{ 
			return JsonConvert.SerializeObject(this.DebitoEntradas);
		}

        /// <summary>
        /// Credito de devoluções em JSON
        /// </summary>
        /// <returns>o que será retornado.</returns>
        public string CreditoDevolucaoToJson()
		{ 
			return JsonConvert.SerializeObject(this.CreditoDevolucao);
		}

        /// <summary>
        /// Credito de entradas em JSON
        /// </summary>
		public string CreditoToJson()
		{ 
			return JsonConvert.SerializeObject(this.CreditoEntradas);
		}
	}
}
