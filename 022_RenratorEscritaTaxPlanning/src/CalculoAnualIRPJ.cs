/*
 * Computes a year of quarterly IRPJ from monthly series of revenue, returns, taxes and payroll
 * held in the base class and in the ReceitasAno properties. Calcula first runs
 * popularValoresParaCalculoDaMajoracao, which needs every quarter's revenue up front to find the
 * amount above the quarterly and annual limits. It then walks the months, building monthly net
 * revenue, net returns and payroll. At each quarter-end month (indexes 2, 5, 8, 11) it computes
 * the quarter's taxes, the IRPJ base and tax, the 10% additional and the final amount owed. Under
 * regime "R" the base is revenue less returns, taxes, payroll and expenses; otherwise each
 * Presuncao entry applies its presumption rate, with a 10% higher rate on the share of revenue
 * above the limits.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
namespace Renrator.Escrita.Tax.Planning
{
  /// <summary>
  /// AutoDual exposes the public members to COM clients through a dual interface whose layout
  /// follows the member order, so adding, removing or reordering public members changes that
  /// interface.
  /// </summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
  public class CalculoAnualIRPJ : CalculoImposto
  {
    /// <summary>
    /// Sum of the presumed revenue of the four quarters, filled only when majoration is in use;
    /// ValorExcedenteReceitaAnual is this total less ValorLimiteFaturamentoAnual.
    /// </summary>
    private decimal ValorTotalReceitaAnual;
    /// <summary>
    /// Annual limit of 1,250,000 per quarter counted in QuantidadeTrimestreDaEmpresa, e.g. 4
    /// quarters give 5,000,000.
    /// </summary>
    private decimal ValorLimiteFaturamentoAnual;
    /// <summary>
    /// Annual revenue minus annual limit; it is negative when the year stays within the limit, and
    /// CalculaIRPJ applies majoration only while it is above zero.
    /// </summary>
    private decimal ValorExcedenteReceitaAnual;
    /// <summary>
    /// Sum of the excess of the first three quarters only; CalculaIRPJ compares it with the annual
    /// excess to decide whether quarter excesses are rescaled.
    /// </summary>
    private decimal ValorExcedenteReceitaTrimestralAnual;
    /// <summary>
    /// This and the next two arrays have 12 slots, but only indexes 2, 5, 8 and 11 are used. A
    /// quarter's limit can grow by the unused limit carried from the previous quarter.
    /// </summary>
    private decimal[] ValorLimiteFaturamentoTrimestral;
    /// <summary>
    /// Presumed revenue above each quarter's limit, zero when the quarter stays within it.
    /// </summary>
    private decimal[] ValorExcedenteReceitaTrimestral;
    /// <summary>
    /// Presumed revenue of each quarter, used in CalculaIRPJ as the divisor for each presumption
    /// entry's share of the excess.
    /// </summary>
    private decimal[] ValorReceitaTrimestral;

    /* presunção da empresa */
    public PercentualPresuncaoCollection Presuncao { get; set; }
    /* receitas de cada mês*/
    private decimal[] Receitas { get; set; }
    /* devoluçÕes de cada mês */
    private decimal[] Devolucoes { get; set; }
    /* receita presumida de cada mes para o imposto */
    private decimal[] TotalPresuncao { get; set; }
    /* valor devedor do imposto 
     * antes de adicionar o valor de adicionais
     */
    private decimal[] ValorDevedorIRPJ { get; set; }
    /* valor do adicional */
    private decimal[] ValorAdicionalIRPJ { get; set; }
    /* somatorio de impostos a ser grosado do IRPJ */    
    private decimal[] Tributos { get; set; }
    /* somatorio das folhas */    
    private decimal[] TributosFolha { get; set; }

    /* tributo(s) que aumenta o valor a ser grosado do IRPJ */
    public ReceitasAno valorISS { get; set; }
    public ReceitasAno DebitoPisSaidas { get; set; }
    public ReceitasAno CreditoPisDevolucao { get; set; }
    public ReceitasAno DebitoCofinsSaidas { get; set; }
    public ReceitasAno CreditoCofinsDevolucao { get; set; }
    public ReceitasAno DebitoIPISaidas { get; set; }
    public ReceitasAno CreditoIPIDevolucao { get; set; }
    public ReceitasAno DebitoIcmsSaidas { get; set; }
    public ReceitasAno CreditoIcmsDevolucao { get; set; }
    public ReceitasAno DebitosCBSSaidas { get; set; }
    public ReceitasAno DebitosIBSSaidas { get; set; }
    public ReceitasAno valorINSS { get; set; }
    public ReceitasAno Despesas { get; set; }

    /* tributos que devem ser pagos pelo escritorio e não é grosado */
    public ReceitasAno ValorFolhaSalario { get; set; }
    public ReceitasAno ValorFolhaContribuinte { get; set; }
    public ReceitasAno ValorFolhaDemaisTributos { get; set; }
    /// <summary>
    /// Number of quarters the company operated. It scales only the annual limit, while all four
    /// quarters are still processed; zero turns majoration off.
    /// </summary>
    public int QuantidadeTrimestreDaEmpresa { get; set; }
    
    #region construtor
    /// <summary>
    /// Allocates 12 monthly slots for every series and empty ReceitasAno objects, so the
    /// calculation can index any month of any series; the quarter count defaults to 4.
    /// </summary>
    public CalculoAnualIRPJ() : base() 
    {
      Receitas = new decimal[12];
      Devolucoes = new decimal[12];
      TotalPresuncao = new decimal[12];
      ValorDevedorIRPJ = new decimal[12];
      ValorAdicionalIRPJ = new decimal[12];
      Tributos = new decimal[12];
      TributosFolha = new decimal[12];

      /* Inicia os objetos */
      valorISS = new ReceitasAno();
      DebitoPisSaidas = new ReceitasAno();
      CreditoPisDevolucao = new ReceitasAno();
      DebitoCofinsSaidas = new ReceitasAno();
      CreditoCofinsDevolucao = new ReceitasAno();
      DebitoIPISaidas = new ReceitasAno();
      CreditoIPIDevolucao = new ReceitasAno();
      DebitoIcmsSaidas = new ReceitasAno();
      CreditoIcmsDevolucao = new ReceitasAno();
      DebitosIBSSaidas = new ReceitasAno();
      DebitosCBSSaidas = new ReceitasAno();
      Despesas = new ReceitasAno();
      valorINSS = new ReceitasAno();
      ValorFolhaSalario = new ReceitasAno();
      ValorFolhaContribuinte = new ReceitasAno();
      ValorFolhaDemaisTributos = new ReceitasAno();

      ValorTotalReceitaAnual = 0;
      ValorLimiteFaturamentoAnual = 0;
      ValorLimiteFaturamentoTrimestral = new decimal[12];
      ValorExcedenteReceitaAnual = 0;
      ValorExcedenteReceitaTrimestralAnual = 0;
      ValorExcedenteReceitaTrimestral = new decimal[12];
      ValorReceitaTrimestral = new decimal[12];
      QuantidadeTrimestreDaEmpresa = 4;
      
    }
    #endregion
    /// <summary>
    /// Order matters. The majoration values must exist before any quarter is taxed. At a quarter
    /// end, CalculaTributosTrimestre must fill Tributos before CalculaIRPJ reads it, and
    /// CalculaIRPJ must fill TotalPresuncao and ValorDevedorIRPJ before the additional and the
    /// amount owed are derived from them.
    /// </summary>
    public override void Calcula()
    {

      popularValoresParaCalculoDaMajoracao();
      for (int m = 0; m <= 11; m++)
      {
        // The monthly sums run before the quarter check, so all three months of a quarter are
        // filled by the time its end month is reached.
        this.SomaReceitas( m );
        this.SomaDevolucoes( m );      
        this.SomaTributosFolha( m );
        
        // Months are zero-based, so 2, 5, 8 and 11 close the four quarters.
        if (m == 2 || m == 5 || m == 8 || m == 11)
        {
          this.CalculaTributosTrimestre( m );
          this.CalculaIRPJ(m);
          this.CalculaAdicionalIRPJ(m);
          this.CalculaDevedorIRPJ(m);
        }
      }
    }

    private void popularValoresParaCalculoDaMajoracao()
    {

      // Majoration is off for years before 2026 and for a company with no quarters; this code
      // never sets the flag back to true.
      if (Ano < 2026)
        UtilizaCalculoComMajoracao = false;

      if( QuantidadeTrimestreDaEmpresa == 0 )
        UtilizaCalculoComMajoracao = false;

      if (!UtilizaCalculoComMajoracao)
        return;

      // The accumulators are reset so that calling Calcula again does not add to the totals of the
      // previous run.
      ValorLimiteFaturamentoAnual = 0;
      ValorTotalReceitaAnual = 0;
      ValorExcedenteReceitaTrimestralAnual = 0;
      for (int a = 1; a <= QuantidadeTrimestreDaEmpresa; a++)
        ValorLimiteFaturamentoAnual += decimal.Parse( "1250000" );

      // Quarter limits are reset on each run before the carry-overs below are added to them.
      ValorLimiteFaturamentoTrimestral[2] = decimal.Parse("1250000");
      ValorLimiteFaturamentoTrimestral[5] = decimal.Parse("1250000");
      ValorLimiteFaturamentoTrimestral[8] = decimal.Parse("1250000");
      ValorLimiteFaturamentoTrimestral[11] = decimal.Parse("1250000");

      for (int m = 0; m <= 11; m++)
      {
        if (!(m == 2 || m == 5 || m == 8 || m == 11))
          continue;

        decimal totalR = 0;

        // A quarter's presumed revenue: each entry whose IRPJ rate is neither 0 nor 1 adds its net
        // filtered revenue, floored at zero, times its PercentualReceitaBruta. E.g. a net of
        // 2,000,000 at 0.5 adds 1,000,000.
        foreach (PercentualPresuncao presuncao in Presuncao)
        {
          decimal percentual = presuncao.PercentualReceitaBruta;
          decimal presuncaoIRPJ = presuncao.PresuncaoIRPJ;

          decimal receitasMes = 0;

          if (presuncaoIRPJ != 0 && presuncaoIRPJ != 1)
          {
            receitasMes = this.CalcularReceitasFiltradasTrimestre(m, presuncao.ConsiderarCFOPs);
            receitasMes -= this.CalcularDevolucoesFiltradasTrimestre(m, presuncao.ConsiderarCFOPs);
            if (receitasMes < 0)
              receitasMes = 0;

            totalR += receitasMes * percentual;
          }
        }

        ValorExcedenteReceitaTrimestral[m] = 0;
        // Above the limit, the difference becomes the quarter's excess; the fourth quarter's
        // excess is left out of the three-quarter sum.
        if (totalR > ValorLimiteFaturamentoTrimestral[m])
        {
          ValorExcedenteReceitaTrimestral[m] = totalR - ValorLimiteFaturamentoTrimestral[m];
          if (m != 11)
            ValorExcedenteReceitaTrimestralAnual += ValorExcedenteReceitaTrimestral[m];
        }
        else
        {
          // Within the limit, the unused part moves to the next quarter's limit, but only when the
          // quarter had revenue. E.g. 1,000,000 against 1,250,000 raises the next limit to
          // 1,500,000. The fourth quarter has no next quarter to receive it.
          int multimplicador = 3;
          if (m != 11 && totalR > 0)
            ValorLimiteFaturamentoTrimestral[m + multimplicador] += ValorLimiteFaturamentoTrimestral[m] - totalR;
        }

        ValorReceitaTrimestral[m] = totalR;
        ValorTotalReceitaAnual += totalR;
        totalR = 0;
      }


      ValorExcedenteReceitaAnual = ValorTotalReceitaAnual - ValorLimiteFaturamentoAnual;
    }
    /// <summary>
    /// Computes the presumed base and IRPJ for the quarter ending at mes and stores them in
    /// TotalPresuncao and ValorDevedorIRPJ, or hands off to CalculaIRPJLucroReal under regime R.
    /// </summary>
    private void CalculaIRPJ(int mes)
    {
      // Quarter totals come from the monthly arrays; mes must be a quarter-end index so that mes -
      // 2 stays in range.
      decimal receitaTrimestre = Receitas[mes - 2] + Receitas[mes - 1] + Receitas[mes];
      decimal devolucoesTrimestre = Devolucoes[mes - 2] + Devolucoes[mes - 1] + Devolucoes[mes];

      // This path writes neither TotalPresuncao nor ValorDevedorIRPJ. CalculaDevedorIRPJ later
      // overwrites ValorDevedor[mes] from ValorDevedorIRPJ and ValorAdicionalIRPJ.
      if (devolucoesTrimestre > receitaTrimestre)
      {
        this.ValorDevedor[mes] = 0;
        return;
      }

      // The comparison ignores case, so "r" also selects CalculaIRPJLucroReal.
      if ("R".Equals(this.Regime, StringComparison.OrdinalIgnoreCase))
      {
        this.CalculaIRPJLucroReal(mes, receitaTrimestre, devolucoesTrimestre);
        return;
      }

      // With no presumption entries there is no base, so the amount owed is zeroed.
      if (Presuncao.Count() == 0)
      {
        this.ValorDevedor[mes] = 0;
        return;
      }

      decimal totalR = 0;
      decimal totalPresuncaoAInterno = 0;
      decimal totalBase = 0;
      decimal totalImposto;

      foreach (PercentualPresuncao presuncao in Presuncao)
      {
        decimal percentual = presuncao.PercentualReceitaBruta;
        decimal presuncaoIRPJ = presuncao.PresuncaoIRPJ;

        // Only entries with a zero IRPJ rate are skipped here. Unlike in the majoration pass,
        // entries with rate 1 are processed, but they never receive majoration.
        if (presuncaoIRPJ == 0)
          continue;

        decimal receitasFiltradas = this.CalcularReceitasFiltradasTrimestre(mes, presuncao.ConsiderarCFOPs);
        decimal devolucoesFiltradas = this.CalcularDevolucoesFiltradasTrimestre(mes, presuncao.ConsiderarCFOPs);
        // Net revenue is not floored here; an entry whose net is zero or negative simply adds
        // nothing.
        decimal receitasMes = (receitasFiltradas - devolucoesFiltradas) * percentual;

        decimal ValorExcedenteReceitaMesAlicotaDuplicada = 0;
        decimal alicotaDuplicada = 0;
        decimal totalAlicotaDUplicada = 0;
        decimal totalValorALiacotaDuplicada = 0;

        if (receitasMes > 0)
        {
          /* verifica se esta habilidade o calculo da majoração */
          if (UtilizaCalculoComMajoracao && ValorExcedenteReceitaAnual > 0 && presuncaoIRPJ < 1)
          {
            // The entry's part of the quarter's excess follows from its share of the quarter's
            // presumed revenue. E.g. a share of 0.20 of a 250,000 excess gives 50,000.
            decimal receitaTotalTrimestreMesNoCalculo = this.ValorReceitaTrimestral[mes];
            decimal percentualReceitaExcedente = 0;

            /* aqui verifica quanto o valor excedente representa do valor total do trimestre sem a devolução */
            if (receitaTotalTrimestreMesNoCalculo > 0)
            {
              // The share is rounded to 6 decimals and then to whole hundredths of a percent, e.g.
              // 300,000 of 1,500,000 gives 0.20.
              percentualReceitaExcedente = decimal.Round(receitasMes / receitaTotalTrimestreMesNoCalculo, 6);
              percentualReceitaExcedente = decimal.Round(percentualReceitaExcedente * 100, 2);
              percentualReceitaExcedente = percentualReceitaExcedente / 100;
            }

            /* aqui se faz o calculo do valor excedente no trimestre em relação só valor total trimestral excedido */
            ValorExcedenteReceitaMesAlicotaDuplicada = percentualReceitaExcedente * this.ValorExcedenteReceitaTrimestral[mes];

            /* caso o valor excedente trimestral extrapole o total excedido */
            decimal percentualTotalExcedenteAno = 0;
            // If the first three quarters together exceeded by more than the whole year did, the
            // portion is rescaled: its share of the three-quarter sum, rounded the same way, is
            // applied to the annual excess. The fourth quarter is never rescaled.
            if (ValorExcedenteReceitaTrimestralAnual > ValorExcedenteReceitaAnual && mes != 11)
            {
              /* faz um rateio do valor excedente anual pelos trimestres conforme o percentual excedido de cada um */
              percentualTotalExcedenteAno = decimal.Round(ValorExcedenteReceitaMesAlicotaDuplicada / this.ValorExcedenteReceitaTrimestralAnual, 6);
              percentualTotalExcedenteAno = decimal.Round(percentualTotalExcedenteAno * 100, 2);
              percentualTotalExcedenteAno = percentualTotalExcedenteAno / 100;

              ValorExcedenteReceitaMesAlicotaDuplicada = this.ValorExcedenteReceitaAnual * percentualTotalExcedenteAno;
            }


            // The majored presumption rate is 10% higher and capped at 1, e.g. 0.32 becomes 0.352.
            alicotaDuplicada = presuncaoIRPJ * 1.10m;

            if (alicotaDuplicada > 1)
              alicotaDuplicada = 1;

            totalAlicotaDUplicada = ValorExcedenteReceitaMesAlicotaDuplicada * alicotaDuplicada;

            // The excess portion is taken out of the normal base so that it is taxed only once, at
            // the majored rate.
            receitasMes -= ValorExcedenteReceitaMesAlicotaDuplicada;
          }

          totalImposto = receitasMes;
          // E.g. 300,000 with a 50,000 excess: 250,000 × 0.32 = 80,000 plus 50,000 × 0.352 =
          // 17,600, so 97,600 is added to totalR, while totalPresuncaoAInterno gets the full
          // 300,000 back.
          totalBase = totalImposto * presuncaoIRPJ;
          // Aliquota is a percentage, hence the division by 100. This per-entry tax is only
          // logged; the stored tax is recomputed from totalR after the loop.
          decimal totalAliquotaImposto = totalBase * ( this.Imposto.Aliquota / 100 );
          totalR += totalBase + totalAlicotaDUplicada;
          totalPresuncaoAInterno += totalImposto + ValorExcedenteReceitaMesAlicotaDuplicada;

          //Memória de Cálculo - Linhas
          this.adicionarMemoriaCalculo(mes
            , totalImposto
            , presuncaoIRPJ * 100
            , totalBase
            , totalAliquotaImposto
            , 0
            , this.Imposto.Aliquota
            , presuncao.ConsiderarCFOPs
            , "D"
            , "debito_saida"
          );

          // A second memory line is written only when part of the entry was majored.
          if( ValorExcedenteReceitaMesAlicotaDuplicada > 0)
          {
            totalValorALiacotaDuplicada = totalAlicotaDUplicada * ( this.Imposto.Aliquota / 100 );
            this.adicionarMemoriaCalculo(mes
            , ValorExcedenteReceitaMesAlicotaDuplicada
            , alicotaDuplicada * 100
            , totalAlicotaDUplicada
            , totalValorALiacotaDuplicada
            , 0
            , this.Imposto.Aliquota
            , presuncao.ConsiderarCFOPs
            , "D"
            , "debito_saida"
          );
          }

        }
      }

      // E.g. 97,600 at an Aliquota of 15 gives 14,640.
      totalImposto = totalR * ( this.Imposto.Aliquota / 100 );
      TotalPresuncao[ mes ] = totalR;
      ValorDevedorIRPJ[ mes ] = totalImposto;

      //Memória de Cálculo
      this.adicionarMemoriaCalculo(mes
        , totalPresuncaoAInterno
        , 0
        , totalR
        , ValorDevedorIRPJ[mes]
        , 0
        , 0
        , 0
         , "S"
         , "saldo_irpj"
      );
    }

    /// <summary>
    /// The base is quarter revenue less returns, less the quarter's taxes, payroll and expenses. A
    /// loss leaves TotalPresuncao and ValorDevedorIRPJ negative; only the logged tax is floored at
    /// zero.
    /// </summary>
    private void CalculaIRPJLucroReal(int mes, decimal receitaTrimestre, decimal devolucoesTrimestre)
    {
      // CalculaTributosTrimestre writes only the quarter-end slot of Tributos, so the first two
      // terms hold zero; payroll and expenses are real monthly values.
      decimal tributosTrimestre = Tributos[mes - 2] + Tributos[mes - 1] + Tributos[mes];
      decimal tributosFolhaTrimestre = TributosFolha[mes - 2] + TributosFolha[mes - 1] + TributosFolha[mes];
      decimal despesasTrimestre = Despesas.Valores[mes - 2] + Despesas.Valores[mes - 1] + Despesas.Valores[mes];
      decimal baseTotal = receitaTrimestre - devolucoesTrimestre;

      // The revenue is logged under two keys with the same value.
      this.adicionarMemoriaCalculo(mes, 0, 0, baseTotal, 0, 0, Imposto.Aliquota, 0, "R", "receita_bruta");
      this.adicionarMemoriaCalculo(mes, 0, 0, baseTotal, 0, 0, Imposto.Aliquota, 0, "R", "total_receita");

      baseTotal -= tributosTrimestre + tributosFolhaTrimestre + despesasTrimestre;
      TotalPresuncao[mes] = baseTotal;
      ValorDevedorIRPJ[mes] = baseTotal * (Imposto.Aliquota / 100);
      decimal imposto = ValorDevedorIRPJ[mes];
      if (imposto < 0)
        imposto = 0;

      this.adicionarMemoriaCalculo(mes, 0, 0, tributosTrimestre, 0, 0, Imposto.Aliquota, 0, "X", "tributo_saida");
      this.adicionarMemoriaCalculo(mes, 0, 0, tributosFolhaTrimestre, 0, 0, Imposto.Aliquota, 0, "X", "tributo_folha");
      this.adicionarMemoriaCalculo(mes, 0, 0, despesasTrimestre, 0, 0, Imposto.Aliquota, 0, "X", "custo_despesa");
      this.adicionarMemoriaCalculo(mes, 0, 0, tributosTrimestre + tributosFolhaTrimestre + despesasTrimestre, 0, 0, Imposto.Aliquota, 0, "X", "total_despesa");
      this.adicionarMemoriaCalculo(mes, 0, 0, baseTotal, imposto, 0, Imposto.Aliquota, 0, "S", "saldo_irpj");
    }

    /// <summary>
    /// Sums the three months ending at mesFinal, which must be at least 2.
    /// </summary>
    private decimal CalcularReceitasFiltradasTrimestre(int mesFinal, long considerarCFOPs)
    {
      decimal total = 0;
      for (int mes = mesFinal - 2; mes <= mesFinal; mes++)
        total += this.CalcularReceitasFiltradas(mes, considerarCFOPs);

      return total;
    }

    private decimal CalcularDevolucoesFiltradasTrimestre(int mesFinal, long considerarCFOPs)
    {
      decimal total = 0;
      for (int mes = mesFinal - 2; mes <= mesFinal; mes++)
        total += this.CalcularDevolucoesFiltradas(mes, considerarCFOPs);

      return total;
    }

    /// <summary>
    /// considerarCFOPs selects the revenue line: 1 commerce, 2 industry, 3 services, and any other
    /// value all three. IPI and ICMS-ST are subtracted; services carry neither.
    /// </summary>
    private decimal CalcularReceitasFiltradas(int mes, long considerarCFOPs)
    {
      decimal total = 0;
      decimal totalIPI = 0;
      decimal totalIcmsST = 0;

      switch (considerarCFOPs)
      {
        case 1:
          total = this.ReceitaBrutaComercio.Valores[mes];
          totalIPI = this.ReceitaBrutaComercio.ValoresIPI[mes];
          totalIcmsST = this.ReceitaBrutaComercio.ValoresIcmsST[mes];
          break;
        case 2:
          total = this.ReceitaBrutaIndustria.Valores[mes];
          totalIPI = this.ReceitaBrutaIndustria.ValoresIPI[mes];
          totalIcmsST = this.ReceitaBrutaIndustria.ValoresIcmsST[mes];
          break;
        case 3:
          total = this.ReceitaBrutaServicos.Valores[mes];
          totalIPI = 0;
          totalIcmsST = 0;
          break;
        default:
          total = this.ReceitaBrutaComercio.Valores[mes] + this.ReceitaBrutaIndustria.Valores[mes] + this.ReceitaBrutaServicos.Valores[mes];
          totalIPI = this.ReceitaBrutaComercio.ValoresIPI[mes] + this.ReceitaBrutaIndustria.ValoresIPI[mes];
          totalIcmsST = this.ReceitaBrutaComercio.ValoresIcmsST[mes] + this.ReceitaBrutaIndustria.ValoresIcmsST[mes];
          break;
      }

      total -= totalIPI + totalIcmsST;
      return total;
    }

    /// <summary>
    /// Uses the same selection as CalcularReceitasFiltradas, but services have no returns, so 3
    /// gives zero and the default adds only commerce and industry.
    /// </summary>
    private decimal CalcularDevolucoesFiltradas(int mes, long considerarCFOPs)
    {
      decimal total = 0;
      decimal totalIPI = 0;
      decimal totalIcmsST = 0;

      switch (considerarCFOPs)
      {
        case 1:
          total = this.DevolucoesComercio.Valores[mes];
          totalIPI = this.DevolucoesComercio.ValoresIPI[mes];
          totalIcmsST = this.DevolucoesComercio.ValoresIcmsST[mes];
          break;
        case 2:
          total = this.DevolucoesIndustria.Valores[mes];
          totalIPI = this.DevolucoesIndustria.ValoresIPI[mes];
          totalIcmsST = this.DevolucoesIndustria.ValoresIcmsST[mes];
          break;
        case 3:
          total = 0;
          totalIPI = 0;
          totalIcmsST = 0;
          break;
        default:
          total = this.DevolucoesComercio.Valores[mes] + this.DevolucoesIndustria.Valores[mes];
          totalIPI = this.DevolucoesComercio.ValoresIPI[mes] + this.DevolucoesIndustria.ValoresIPI[mes];
          totalIcmsST = this.DevolucoesComercio.ValoresIcmsST[mes] + this.DevolucoesIndustria.ValoresIcmsST[mes];
          break;
      }

      total -= totalIPI + totalIcmsST;
      return total;
    }

    /// <summary>
    /// Gives the same total as CalcularReceitasFiltradas with the default selection, stored per
    /// month for the quarter check in CalculaIRPJ and for the base in CalculaIRPJLucroReal.
    /// </summary>
    private void SomaReceitas(int mes)
    {
      decimal totalReceita = this.ReceitaBrutaComercio.Valores[mes] + this.ReceitaBrutaIndustria.Valores[mes] + this.ReceitaBrutaServicos.Valores[mes];
      decimal totalIPI = this.ReceitaBrutaComercio.ValoresIPI[mes] + this.ReceitaBrutaIndustria.ValoresIPI[mes];
      decimal totalIcmsST = this.ReceitaBrutaComercio.ValoresIcmsST[mes] + this.ReceitaBrutaIndustria.ValoresIcmsST[mes];
      totalReceita -= totalIPI + totalIcmsST;
      Receitas[mes] = totalReceita;
    }

    /// <summary>
    /// Returns of commerce and industry, net of IPI and ICMS-ST; services have no returns series.
    /// </summary>
    private void SomaDevolucoes(int mes)
    {
      decimal ValorDevolucoes = this.DevolucoesComercio.Valores[mes] - (this.DevolucoesComercio.ValoresIPI[mes] + this.DevolucoesComercio.ValoresIcmsST[mes]);
      decimal ValorDevolucoesIndustria = this.DevolucoesIndustria.Valores[mes] - (this.DevolucoesIndustria.ValoresIPI[mes] + this.DevolucoesIndustria.ValoresIcmsST[mes]);
      Devolucoes[mes] = ValorDevolucoes + ValorDevolucoesIndustria;
    }

    /// <summary>
    /// The additional is 10% of the quarter's base above 60,000. E.g. 97,600 gives 37,600 × 0.10 =
    /// 3,760. A base at or below 60,000, including a negative one, gives zero and writes no memory
    /// line.
    /// </summary>
    private void CalculaAdicionalIRPJ(int mes)
    {
      decimal adicional = 0;
      decimal ValorExcedido = TotalPresuncao[mes] - 60000.00m;

      if (ValorExcedido > 0)
      {
        adicional = ValorExcedido * 0.10m;

        //Memória de cálculo.
        this.adicionarMemoriaCalculo(mes
          , 0
          , 0
          , ValorExcedido
          , adicional
          , 0
          , decimal.Parse("10")
          , 0
          , "S"
          , "valor_adicional_irpj"
        );
      }

      ValorAdicionalIRPJ[mes] = adicional;
    }

    /// <summary>
    /// The amount owed is the IRPJ plus the additional, floored at zero, so a negative base under
    /// regime R ends as zero.
    /// </summary>
    private void CalculaDevedorIRPJ(int mes)
    {
      decimal Devedor = ValorDevedorIRPJ[mes] + ValorAdicionalIRPJ[mes];

      if (Devedor < 0)
        Devedor = 0;

      ValorDevedor[mes] = Devedor;

      //Memória de cálculo.
      this.adicionarMemoriaCalculo(mes
        , 0
        , 0
        , 0
        , ValorDevedor[mes]
        , 0
        , Imposto.Aliquota
        , 0
        , "S"
        , "saldo_devedor"
      );
    }

    /// <summary>
    /// Only regime R uses these taxes. Each tax is netted against its return credit over the
    /// quarter and floored at zero on its own, so a surplus credit on one tax does not reduce
    /// another. E.g. a PIS debit of 1,000 with a 1,200 credit counts 0. ISS, IBS and CBS have no
    /// credits.
    /// </summary>
    private void CalculaTributosTrimestre(int mes)
    {
      if ("R".Equals(this.Regime, StringComparison.OrdinalIgnoreCase))
      {
        decimal debitoPisSaidasTrimestre = DebitoPisSaidas.Valores[mes - 2] + DebitoPisSaidas.Valores[mes - 1] + DebitoPisSaidas.Valores[mes];
        decimal creditoPisDevolucaoTrimestre = CreditoPisDevolucao.Valores[mes - 2] + CreditoPisDevolucao.Valores[mes - 1] + CreditoPisDevolucao.Valores[mes];
        decimal debitoCofinsSaidasTrimestre = DebitoCofinsSaidas.Valores[mes - 2] + DebitoCofinsSaidas.Valores[mes - 1] + DebitoCofinsSaidas.Valores[mes];
        decimal creditoCofinsDevolucaoTrimestre = CreditoCofinsDevolucao.Valores[mes - 2] + CreditoCofinsDevolucao.Valores[mes - 1] + CreditoCofinsDevolucao.Valores[mes];
        decimal debitoIPISaidasTrimestre = DebitoIPISaidas.Valores[mes - 2] + DebitoIPISaidas.Valores[mes - 1] + DebitoIPISaidas.Valores[mes];
        decimal creditoIPIDevolucaoTrimestre = CreditoIPIDevolucao.Valores[mes - 2] + CreditoIPIDevolucao.Valores[mes - 1] + CreditoIPIDevolucao.Valores[mes];
        decimal debitoIcmsSaidasTrimestre = DebitoIcmsSaidas.Valores[mes - 2] + DebitoIcmsSaidas.Valores[mes - 1] + DebitoIcmsSaidas.Valores[mes];
        decimal creditoIcmsDevolucaoTrimestre = CreditoIcmsDevolucao.Valores[mes - 2] + CreditoIcmsDevolucao.Valores[mes - 1] + CreditoIcmsDevolucao.Valores[mes];
        decimal valorISSTrimestre = valorISS.Valores[mes - 2] + valorISS.Valores[mes - 1] + valorISS.Valores[mes];
        decimal DebitoIBSSaludasTrimestre = DebitosIBSSaidas.Valores[mes - 2] + DebitosIBSSaidas.Valores[mes - 1] + DebitosIBSSaidas.Valores[mes];
        decimal DebitoCBSSaludasTrimestre = DebitosCBSSaidas.Valores[mes - 2] + DebitosCBSSaidas.Valores[mes - 1] + DebitosCBSSaidas.Valores[mes];

        decimal debitoPis = debitoPisSaidasTrimestre - creditoPisDevolucaoTrimestre > 0 ? debitoPisSaidasTrimestre - creditoPisDevolucaoTrimestre : 0;
        decimal debitoCofins = debitoCofinsSaidasTrimestre - creditoCofinsDevolucaoTrimestre > 0 ? debitoCofinsSaidasTrimestre - creditoCofinsDevolucaoTrimestre : 0;
        decimal debitoIpi = debitoIPISaidasTrimestre - creditoIPIDevolucaoTrimestre > 0 ? debitoIPISaidasTrimestre - creditoIPIDevolucaoTrimestre : 0;
        decimal debitoIcms = debitoIcmsSaidasTrimestre - creditoIcmsDevolucaoTrimestre > 0 ? debitoIcmsSaidasTrimestre - creditoIcmsDevolucaoTrimestre : 0;
        decimal debitoISS = valorISSTrimestre > 0 ? valorISSTrimestre : 0;
        decimal debitoIBS = DebitoIBSSaludasTrimestre > 0 ? DebitoIBSSaludasTrimestre : 0;
        decimal debitoCBS = DebitoCBSSaludasTrimestre > 0 ? DebitoCBSSaludasTrimestre : 0;

        // Stored only at the quarter-end index, where CalculaIRPJLucroReal reads it.
        Tributos[mes] = debitoPis + debitoCofins + debitoIpi + debitoIcms + debitoISS + debitoIBS + debitoCBS;
      }
    }

    /// <summary>
    /// Monthly payroll burden for regime R: salaries, contributor and other payroll charges, plus
    /// valorINSS. It stays zero under other regimes.
    /// </summary>
    private void SomaTributosFolha(int mes)
    {
      if ("R".Equals(this.Regime, StringComparison.OrdinalIgnoreCase))
      {
        TributosFolha[mes] = (this.ValorFolhaSalario.Valores[mes] + this.ValorFolhaContribuinte.Valores[mes] + this.valorINSS.Valores[mes] + this.ValorFolhaDemaisTributos.Valores[mes]);
      }
    }
  }
}
