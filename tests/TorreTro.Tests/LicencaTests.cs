using atendimento.Solbenor.Comunicacao.Enums;
using ConexoesDBODBC.Sybase;
using Xunit;

// Namespace 꽫: the licence filter of the Sybase repositories
// (AtendimentoRepositorio.DeveSalvar, as written): only FreeTrial, GoldenTicket, Paga and
// PagaEscritorio save, and for them "permitir" decides; for any other type (or none) "forcar" does.
public class LicencaTests
{
    private static readonly 꽫.AtendimentoRepositorio Repositorio = new 꽫.AtendimentoRepositorio(new MultiConexaoSybase());

    [Theory]
    [InlineData(SgdTipoLicenca.FreeTrial)]
    [InlineData(SgdTipoLicenca.GoldenTicket)]
    [InlineData(SgdTipoLicenca.Paga)]
    [InlineData(SgdTipoLicenca.PagaEscritorio)]
    public void LicencasListadasSalvam(SgdTipoLicenca tipo)
    {
        Assert.True(Repositorio.DeveSalvar(tipo));
        Assert.True(Repositorio.DeveSalvar(tipo, false, true));
    }

    [Theory]
    [InlineData(SgdTipoLicenca.FreeTrial)]
    [InlineData(SgdTipoLicenca.GoldenTicket)]
    [InlineData(SgdTipoLicenca.Paga)]
    [InlineData(SgdTipoLicenca.PagaEscritorio)]
    public void ParaAsListadasPermitirFalsoVenceForcar(SgdTipoLicenca tipo)
    {
        Assert.False(Repositorio.DeveSalvar(tipo, false, false));
        Assert.False(Repositorio.DeveSalvar(tipo, true, false));
    }

    [Theory]
    [InlineData(SgdTipoLicenca.Nenhuma)]
    [InlineData(SgdTipoLicenca.Cancelado)]
    public void OutrasLicencasSoSalvamForcadas(SgdTipoLicenca tipo)
    {
        Assert.False(Repositorio.DeveSalvar(tipo));
        Assert.False(Repositorio.DeveSalvar(tipo, false, true));
        Assert.True(Repositorio.DeveSalvar(tipo, true, false));
    }
}
