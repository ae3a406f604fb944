using Renrator.Escrita.Tax.Assessment;
using Xunit;

public class ApuracaoTests
{
    [Fact]
    public void ApuracaoCbsDaSaldoDevedorComOutrasDeducoes()
    {
        var cbs = new ApuracaoCBS { SaldoDebitoSaidas = 1000m, SaldoDebitoEntradas = 50m, SaldoCreditoEntradas = 300m, SaldoDevolucaoCompras = 100m, SaldoDevolucaoVendas = 20m, SaldoOutrasDeducoes = 80m };
        cbs.Apuracao();

        Assert.Equal(670m, cbs.SaldoDevedor);
        Assert.Equal(0m, cbs.SaldoCredor);
        Assert.Equal(900m, cbs.SaldoDebitoSaidas);
        Assert.Contains("\"SaldoDevedor\":670.0,\"SaldoCredor\":0.0", cbs.ToJson());
    }

    [Fact]
    public void ApuracaoIbsDaSaldoCredorSemOutrasDeducoes()
    {
        var ibs = new ApuracaoIBS { SaldoDebitoSaidas = 500m, SaldoCredorAnterior = 700m, SaldoOutrasDeducoes = 80m };
        ibs.Apuracao();

        Assert.Equal(0m, ibs.SaldoDevedor);
        Assert.Equal(200m, ibs.SaldoCredor);
        Assert.Contains("\"SaldoCredor\":200.0", ibs.ToJson());
    }
}
