using System;
using System.Linq;
using Renrator.Escrita.Tax.Planning;
using Xunit;

public class SimplesNacionalTests
{
    // Annex I (commerce): bracket, range, nominal rate, deduction; split IRPJ, CSLL, COFINS, PIS, CPP, ICMS.
    private static CalculoSimplesNacional NovoCalculo()
    {
        var tabela = new Tabela();
        tabela.setTabelaId(1);
        decimal[][] faixas =
        {
            new[] { 1m, 0m, 180000m, 4m, 0m }, new[] { 2m, 180000.01m, 360000m, 7.3m, 5940m },
            new[] { 3m, 360000.01m, 720000m, 9.5m, 13860m }, new[] { 4m, 720000.01m, 1800000m, 10.7m, 22500m },
            new[] { 5m, 1800000.01m, 3600000m, 14.3m, 87300m }, new[] { 6m, 3600000.01m, 4800000m, 19m, 378000m },
        };
        foreach (var f in faixas)
            tabela.AdicionarFaixa(new Faixa((long)f[0], f[1], f[2], f[3], f[4], 5.5m, 3.5m, 0m, 2.76m, 12.74m, 41.5m, 0m, 34m, 0m, 0m));
        var secao = new Secao();
        secao.setSecaoId(1);
        secao.AdicionarTabela(tabela);
        var anexo = new Anexo();
        anexo.setAnexoId(1);
        anexo.AdicionarSecao(secao);

        var calc = new CalculoSimplesNacional { Ano = 2025, Imposto = new Imposto { CodigoImposto = 70 } };
        calc.TabelaSimplesNacional.AdicionarAnexo(anexo);
        var receita = new ReceitaBrutaPorAnexo { AnexoId = 1, SecaoId = 1, TabelaId = 1, ConsiderarCFOPsde = ReceitaBrutaPorAnexo.CFOPS_COMERCIO_INTERNO };
        receita.setPercentualReceitaBruta(100);
        calc.ReceitaBrutaPorAnexoCollection.AdicionarReceita(receita);
        return calc;
    }

    private static void Receita(CalculoSimplesNacional calc, int mes, decimal valor)
    {
        calc.ReceitaBrutaComercioInterno.AdicionaReceita(mes, valor);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercio.AdicionaReceita(mes, valor);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioInterno.AdicionaReceita(mes, valor);
    }

    [Fact]
    public void CalculaPorFaixaDaReceitaDozeMesesEReparteOsTributos()
    {
        var calc = NovoCalculo();
        Receita(calc, 1, 20000m);
        Receita(calc, 2, 30000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioAnoAnterior.AdicionaReceita(12, 200000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioInternoAnoAnterior.AdicionaReceita(12, 200000m);
        calc.ReceitaBrutaTotais.Calcular();

        calc.Calcula();

        // RBT12 200,000 (bracket 2): (200,000 x 7.3% - 5,940) / 200,000 = 4.33%; February 220,000: 4.6%.
        Assert.Equal(new[] { 866m, 1380m, 0m }, calc.ValorDevedor.Take(3));
        var janeiro = calc.ValoresARecolherPorAnexoCollection.ObterValoresARecolherPorAnexos().Single().ValoresARecolher[0];
        Assert.Equal(new DateTime(2025, 1, 1), janeiro.Periodo);
        Assert.Equal(294.44m, janeiro.ValoresReparticao.ICMS);
        Assert.Equal(47.63m, janeiro.ValoresReparticao.IRPJ);
        Assert.Contains("\"ValorSimplesNacionalARecolher\":866.00", calc.ARecolherPorAnexoToJson());
    }

    [Fact]
    public void CalcularDeNovoNaoSomaOValorDevedorAnterior()
    {
        var calc = NovoCalculo();
        Receita(calc, 1, 20000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioAnoAnterior.AdicionaReceita(12, 200000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioInternoAnoAnterior.AdicionaReceita(12, 200000m);
        calc.ReceitaBrutaTotais.Calcular();

        calc.Calcula();
        calc.Calcula();

        Assert.Equal(866m, calc.ValorDevedor[0]);
    }

    [Fact]
    public void ReceitaDoAnoAnteriorAcimaDoSublimiteCobraIcmsPorFora()
    {
        var calc = NovoCalculo();
        calc.TabelaAliquotasICMS = new TabelaAliquotasIcms();
        calc.TabelaAliquotasICMS.AdicionarAliquota("SP", "SP", 18m);
        calc.ReceitaBrutaComercioUF = new ReceitaMesUFCollection();
        calc.ReceitaBrutaIndustriaUF = new ReceitaMesUFCollection();
        calc.EntradasCreditoComercioUF = new ReceitaMesUFCollection();
        calc.EntradasCreditoIndustriaUF = new ReceitaMesUFCollection();
        calc.DevolucaoComercioUF = new ReceitaMesUFCollection();
        calc.DevolucaoIndustriaUF = new ReceitaMesUFCollection();
        var uf = new ReceitaMesUF { UfOrigem = "SP", UfDestino = "SP" };
        uf.setValor(100000m);
        uf.setPeriodo(new DateTime(2025, 1, 1));
        calc.ReceitaBrutaComercioUF.AdicionarReceita(uf);
        Receita(calc, 1, 100000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioAnoAnterior.AdicionaReceita(12, 3700000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioInternoAnoAnterior.AdicionaReceita(12, 3700000m);
        calc.ReceitaBrutaTotais.Calcular();

        calc.Calcula();

        Assert.True(calc.CalculouICMSDestacado);
        Assert.Equal(18000m, calc.CalculoAnualICMS.ValorDevedor[0]);
        var janeiro = calc.ValoresARecolherPorAnexoCollection.ObterValoresARecolherPorAnexos().Single().ValoresARecolher[0];
        Assert.Equal(0m, janeiro.ValoresReparticao.ICMS);
        Assert.True(janeiro.ValoresReparticao.IRPJ > 0m);
    }

    [Fact]
    public void IcmsPorForaComecaNoMesSeguinteAoDoEstouroDoSublimite()
    {
        var calc = NovoCalculo();
        calc.TabelaAliquotasICMS = new TabelaAliquotasIcms();
        calc.TabelaAliquotasICMS.AdicionarAliquota("SP", "SP", 18m);
        calc.ReceitaBrutaComercioUF = new ReceitaMesUFCollection();
        calc.ReceitaBrutaIndustriaUF = new ReceitaMesUFCollection();
        calc.EntradasCreditoComercioUF = new ReceitaMesUFCollection();
        calc.EntradasCreditoIndustriaUF = new ReceitaMesUFCollection();
        calc.DevolucaoComercioUF = new ReceitaMesUFCollection();
        calc.DevolucaoIndustriaUF = new ReceitaMesUFCollection();
        var uf = new ReceitaMesUF { UfOrigem = "SP", UfDestino = "SP" };
        uf.setValor(100000m);
        uf.setPeriodo(new DateTime(2025, 7, 1));
        calc.ReceitaBrutaComercioUF.AdicionarReceita(uf);
        Receita(calc, 6, 4400000m);
        Receita(calc, 7, 100000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioAnoAnterior.AdicionaReceita(12, 200000m);
        calc.ReceitaBrutaTotais.ReceitaBrutaComercioInternoAnoAnterior.AdicionaReceita(12, 200000m);
        calc.ReceitaBrutaTotais.Calcular();

        calc.Calcula();

        // June takes the accumulated revenue over 4,320,000, so ICMS is charged apart from July on.
        Assert.True(calc.CalculouICMSDestacado);
        Assert.Equal(18000m, calc.CalculoAnualICMS.ValorDevedor[6]);
    }

    [Fact]
    public void ReceitaTodaAcimaDoSublimiteEhTributadaInteiraComoExcesso()
    {
        decimal DevedorFevereiro(decimal percentual)
        {
            var calc = NovoCalculo();
            calc.ReceitaBrutaPorAnexoCollection.ObterReceitas().Single().setPercentualReceitaBruta(percentual);
            Receita(calc, 1, 3700000m);
            Receita(calc, 2, 100000m);
            calc.ReceitaBrutaTotais.ReceitaBrutaComercioAnoAnterior.AdicionaReceita(12, 200000m);
            calc.ReceitaBrutaTotais.ReceitaBrutaComercioInternoAnoAnterior.AdicionaReceita(12, 200000m);
            calc.ReceitaBrutaTotais.Calcular();
            calc.Calcula();
            return calc.ValorDevedor[1];
        }

        // In February the accumulated 3,800,000 is 200,000 over the state sublimit, more than the
        // month's 100,000: half of the revenue owes half of the whole revenue's amount.
        decimal inteira = DevedorFevereiro(100);
        Assert.True(inteira > 0m);
        Assert.InRange(DevedorFevereiro(50), inteira / 2 - 0.01m, inteira / 2 + 0.01m);
    }
}
