using System;
using System.Linq;
using Renrator.Escrita.Tax.Planning;
using Xunit;

public class CalculosAnuaisTests
{
    private static Imposto Imposto(decimal aliquota) => new Imposto { CodigoImposto = 1, Aliquota = aliquota };

    private static PercentualPresuncaoCollection Presuncoes(Action<PercentualPresuncao, decimal> presuncao, params decimal[] comercioEServicos)
    {
        var lista = new PercentualPresuncaoCollection();
        long[] cfops = { PercentualPresuncao.CONSIDERAR_COMERCIO, PercentualPresuncao.CONSIDERAR_SERVICO };
        for (int i = 0; i < 2; i++)
        {
            var p = new PercentualPresuncao();
            p.SetPercentualReceitaBruta(1m);
            presuncao(p, comercioEServicos[i]);
            p.SetConsiderarCFOPs(cfops[i]);
            lista.Add(p);
        }
        return lista;
    }

    [Fact]
    public void FatorRDivideAFolhaDozeMesesPelaReceitaDozeMeses()
    {
        var folha = new FolhaTotal12meses();
        folha.setAno(2025);
        folha.FolhaTotalAnoAnterior.AdicionaReceita(12, 60000m);
        folha.FolhaTotal.AdicionaReceita(1, 20000m);
        folha.FolhaTotal.AdicionaReceita(2, -500m);
        folha.Calcular();
        Assert.Equal(new[] { 60000m, 80000m, 80000m }, folha.FolhaTotal12Meses.Take(3));

        var fatorR = new CalculoFatorR { Ano = 2025 };
        for (int mes = 1; mes <= 12; mes++) fatorR.FolhaTotal12Meses.AdicionaReceita(mes, folha.FolhaTotal12Meses[mes - 1]);
        fatorR.ReceitaBrutaTotal12Meses.ReceitaBrutaServicosAnoAnterior.AdicionaReceita(12, 200000m);
        fatorR.ReceitaBrutaTotal12Meses.ReceitaBrutaServicos.AdicionaReceita(1, 100000m);
        fatorR.ReceitaBrutaTotal12Meses.Calcular();
        fatorR.Calcular();

        Assert.Equal(30m, fatorR.FatorR[0]);
        Assert.Equal(26.67m, Math.Round(fatorR.FatorR[1], 2));
    }

    [Fact]
    public void IrpjPresumidoPorTrimestreComAdicional()
    {
        var irpj = new CalculoAnualIRPJ { Ano = 2025, Regime = "P", Imposto = Imposto(15m), Presuncao = Presuncoes((p, v) => p.SetPresuncaoIRPJ(v), 0.08m, 0.32m) };
        irpj.ReceitaBrutaComercio.AdicionaReceita(1, 600000m);
        irpj.ReceitaBrutaServicos.AdicionaReceita(3, 100000m);
        irpj.ReceitaBrutaComercio.AdicionaReceita(4, 100000m);
        irpj.Calcula();

        // Q1 base 48,000 + 32,000 = 80,000: 15% = 12,000 plus 10% of the 20,000 above 60,000.
        Assert.Equal(14000m, irpj.ValorDevedor[2]);
        Assert.Equal(1200m, irpj.ValorDevedor[5]);
        Assert.Throws<ArgumentOutOfRangeException>(() => new PercentualPresuncao().SetConsiderarCFOPs(9));
    }

    [Fact]
    public void CsllPresumidaDescontaDevolucoes()
    {
        var csll = new CalculoAnualCSLL { Ano = 2025, Regime = "P", Imposto = Imposto(9m), Presuncao = Presuncoes((p, v) => p.SetPresuncaoCSLL(v), 0.12m, 0.32m) };
        csll.ReceitaBrutaComercio.AdicionaReceita(1, 300000m);
        csll.DevolucoesComercio.AdicionaReceita(2, 50000m);
        csll.ReceitaBrutaServicos.AdicionaReceita(3, 100000m);
        csll.Calcula();

        Assert.Equal(5580m, csll.ValorDevedor[2]);
    }

    [Fact]
    public void PisCofinsCumulativoExcluiIpiStEIss()
    {
        var pis = new CalculoAnualPisCofins { Ano = 2025, Regime = "P", Imposto = Imposto(0.65m) };
        pis.ReceitaBrutaComercio.AdicionaReceitaIpiIcmsSt(1, 100000m, 5000m, 1000m);
        pis.ReceitaBrutaServicos.AdicionaReceita(2, 50000m);
        pis.valorISS.AdicionaReceita(2, 2500m);
        pis.DevolucoesComercio.AdicionaReceita(3, 200000m);
        pis.Calcula();

        Assert.Equal(new[] { 611m, 308.75m, 0m }, pis.ValorDevedor.Take(3));
    }

    [Fact]
    public void IcmsPorUfComCreditoDeImportacao()
    {
        var icms = new CalculoAnualIcms { Ano = 2025, Imposto = Imposto(18m) };
        icms.ImpostoImportacao.Aliquota = 4m;
        icms.TabelaAliquotas.AdicionarAliquota("SP", "SP", 18m);
        icms.TabelaAliquotas.AdicionarAliquota("SP", "RJ", 12m);
        ReceitaMesUF Uf(string origem, string destino, decimal valor, decimal ipi)
        {
            var r = new ReceitaMesUF { UfOrigem = origem, UfDestino = destino };
            r.setValor(valor);
            r.setValorIPI(ipi);
            r.setPeriodo(new DateTime(2025, 1, 1));
            return r;
        }
        icms.ReceitaBrutaComercioUF.AdicionarReceita(Uf("SP", "SP", 10000m, 0m));
        icms.ReceitaBrutaIndustriaUF.AdicionarReceita(Uf("SP", "RJ", 5000m, 500m));
        icms.EntradasCreditoComercioUF.AdicionarReceita(Uf("EX", "SP", 4000m, 0m));
        icms.Calcula();

        Assert.Equal(2180m, icms.ValorDevedor[0]);
        Assert.Equal("[160.00,0.0,0.0,0.0,0.0,0.0,0.0,0.0,0.0,0.0,0.0,0.0]", icms.CreditoToJson());
        Assert.Throws<ArgumentNullException>(() => icms.ReceitaBrutaComercioUF.AdicionarReceita(null));
    }

    [Fact]
    public void IpiCreditoAcimaDoDebitoZeraOSaldo()
    {
        var ipi = new CalculoAnualIpi { Ano = 2025, Imposto = Imposto(10m) };
        ipi.ReceitaBrutaIndustria.AdicionaReceitaIpiIcmsSt(1, 11000m, 1000m, 0m);
        ipi.DevolucoesIndustria.AdicionaReceita(1, 2000m);
        ipi.ReceitaBrutaIndustria.AdicionaReceita(2, 5000m);
        ipi.EntradasCreditoIndustria.AdicionaReceita(2, 8000m);
        ipi.Calcula();

        Assert.Equal(new[] { 800m, 0m }, ipi.ValorDevedor.Take(2));
    }

    [Fact]
    public void IssDesdeOMesDeInicio()
    {
        var iss = new CalculoAnualISS { Ano = 2025, Imposto = Imposto(5m), InicioMesApuracao = 1 };
        iss.ReceitaBrutaServicos.AdicionaReceita(1, 40000m);
        iss.ReceitaBrutaServicos.AdicionaReceita(2, 50000m);
        iss.Calcula();

        Assert.Equal(new[] { 0m, 2500m }, iss.ValorDevedor.Take(2));
        Assert.Throws<ArgumentOutOfRangeException>(() => iss.ReceitaBrutaServicos.AdicionaReceita(13, 1m));
    }

    [Fact]
    public void InssPatronalMaisRatOuValorInformado()
    {
        var inss = new CalculoAnualINSS { Ano = 2025, Imposto = Imposto(20m), AliquotaRATTerceiros = 5.8m };
        inss.ValorFolhaSalario.AdicionaReceita(1, 10000m);
        inss.ValorFolhaContribuinte.AdicionaReceita(1, 2000m);
        inss.valorFolhaINSS.AdicionaReceita(2, 1234.56m);
        inss.Calcula();

        Assert.Equal(new[] { 2980m, 1234.56m }, inss.ValorDevedor.Take(2));
    }

    [Fact]
    public void CbsPorPercentualDeReducao()
    {
        var reducoes = new PercentualReducaoCollection();
        var cheia = new PercentualReducao();
        cheia.SetPercentualReceitaBruta(0.6m);
        var reduzida = new PercentualReducao();
        reduzida.SetPercentualReceitaBruta(0.4m);
        reduzida.SetPercentualReducaoCBS(0.6m);
        reducoes.Add(cheia);
        reducoes.Add(reduzida);
        var cbs = new CalculoCBS { Ano = 2027, Imposto = Imposto(8.8m), PercentuaisReducao = reducoes };
        cbs.ReceitaBrutaComercio.AdicionaReceita(1, 100000m);
        cbs.EntradasCreditoComercio.AdicionaReceita(1, 30000m);
        cbs.EntradasCreditoComercio.AdicionaReceita(2, 10000m);
        cbs.Calcula();

        // 60,000 x 8.8% + 40,000 x 3.52% - 30,000 x 8.8%.
        Assert.Equal(6688m, cbs.DebitoSaidas.Valores[0]);
        Assert.Equal(new[] { 4048m, 0m }, cbs.ValorDevedor.Take(2));
    }

    [Fact]
    public void ProdutoPorReducaoDivideEntradasPelaParticipacao()
    {
        var reducoes = new PercentualReducaoCollection();
        var cheia = new PercentualReducao();
        cheia.SetPercentualReceitaBruta(0.6m);
        var reduzida = new PercentualReducao();
        reduzida.SetPercentualReceitaBruta(0.4m);
        reduzida.SetPercentualReducaoCBS(0.6m);
        reduzida.SetPercentualReducaoIBS(0.6m);
        reducoes.Add(cheia);
        reducoes.Add(reduzida);
        var cbs = new CalculoCBS { Ano = 2033, Imposto = Imposto(8.8m), PercentuaisReducao = reducoes };
        var ibs = new CalculoIBS { Ano = 2033, Imposto = Imposto(8.8m), PercentuaisReducao = reducoes };
        foreach (var calculo in new CalculoImposto[] { cbs, ibs })
        {
            calculo.ReceitaBrutaComercio.AdicionaReceita(1, 100000m);
            calculo.EntradasCreditoComercio.AdicionaReceita(1, 30000m);
            calculo.EntradasDebito.AdicionaReceita(1, 5000m);
        }
        cbs.CalculaProdutoPorReducao();
        cbs.CalculaProduto();
        ibs.CalculaProdutoPorReducao();
        ibs.CalculaProduto();

        // 6,688 on sales + 5,000 x 8.8% - 30,000 x 8.8%, as in Calcula.
        Assert.Equal(new[] { 2640m, 440m, 4488m }, new[] { cbs.CreditoEntradas.Valores[0], cbs.DebitoEntradas.Valores[0], cbs.ValorDevedor[0] });
        Assert.Equal(new[] { 2640m, 440m, 4488m }, new[] { ibs.CreditoEntradas.Valores[0], ibs.DebitoEntradas.Valores[0], ibs.ValorDevedor[0] });
    }

    [Fact]
    public void IbsExcluiTributosDaBaseSemReducaoInformada()
    {
        var ibs = new CalculoIBS { Ano = 2033, Imposto = Imposto(17.7m), PercentuaisReducao = new PercentualReducaoCollection(), ReduzBaseCalculoIva = "S" };
        ibs.ReceitaBrutaServicos.AdicionaReceita(1, 100000m);
        ibs.valorISS.AdicionaReceita(1, 5000m);
        ibs.DebitoPisSaidas.AdicionaReceita(1, 650m);
        ibs.ReceitaBrutaComercio.AdicionaReceita(2, 20000m);
        ibs.EntradasCreditoComercio.AdicionaReceita(2, 50000m);
        ibs.Calcula();

        Assert.Equal(new[] { 16699.95m, 0m }, ibs.ValorDevedor.Take(2));
        Assert.Equal(1, ibs.PercentuaisReducao.Count());
    }

    [Fact]
    public void IrpjComMajoracaoCalculadoDuasVezesDaOMesmoValor()
    {
        var irpj = new CalculoAnualIRPJ { Ano = 2026, Regime = "P", UtilizaCalculoComMajoracao = true, Imposto = Imposto(15m), Presuncao = Presuncoes((p, v) => p.SetPresuncaoIRPJ(v), 0.08m, 0.32m) };
        irpj.ReceitaBrutaComercio.AdicionaReceita(1, 3000000m);
        irpj.Calcula();
        irpj.Calcula();

        // 3,000,000 stays under the yearly limit of 5,000,000: base 240,000, 15% = 36,000 plus 10% of 180,000.
        Assert.Equal(54000m, irpj.ValorDevedor[2]);
    }

    [Fact]
    public void IbsSemListaDeReducaoSupoeAReceitaInteira()
    {
        var ibs = new CalculoIBS { Ano = 2033, Imposto = Imposto(17.7m) };
        ibs.ReceitaBrutaServicos.AdicionaReceita(1, 100000m);
        ibs.Calcula();

        Assert.Equal(17700m, ibs.ValorDevedor[0]);
    }
}
