using System;
using System.Reflection;
using Xunit;

// Namespace 꽫: the GarveLia call guards (the back-off with its growing waits and the
// fixed five-minute circuit breaker). Both keep process-wide static state, so their tests run one
// at a time in a collection of their own and each starts from a reset.
[CollectionDefinition("GarveLia", DisableParallelization = true)]
public class GarveLiaColecao { }

[Collection("GarveLia")]
public class GarveLiaBackoffTests : IDisposable
{
    public GarveLiaBackoffTests()
    {
        꽫.GarveLiaBackoff.ResetTryCount();
    }

    public void Dispose()
    {
        꽫.GarveLiaBackoff.ResetTryCount();
    }

    private static DateTime FimDaEspera()
    {
        return (DateTime)typeof(꽫.GarveLiaBackoff).GetField("_idleUntil", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    private static void AssertEsperaEntre(int minimoMinutos, int maximoMinutos, DateTime antes)
    {
        DateTime fim = FimDaEspera();
        Assert.InRange(fim, antes.AddMinutes(minimoMinutos), DateTime.Now.AddMinutes(maximoMinutos));
    }

    [Fact]
    public void SemFalhasNaoHaEspera()
    {
        Assert.False(꽫.GarveLiaBackoff.ShouldIdle);
        Assert.Equal(DateTime.MinValue, FimDaEspera());
    }

    [Fact]
    public void CadaFalhaAumentaAEspera_5a10_10a20_depois20a30Minutos()
    {
        DateTime antes = DateTime.Now;
        꽫.GarveLiaBackoff.Trying();
        Assert.True(꽫.GarveLiaBackoff.ShouldIdle);
        AssertEsperaEntre(5, 10, antes);

        antes = DateTime.Now;
        꽫.GarveLiaBackoff.Trying();
        AssertEsperaEntre(10, 20, antes);

        antes = DateTime.Now;
        꽫.GarveLiaBackoff.Trying();
        AssertEsperaEntre(20, 30, antes);

        // From the third failure on the wait stays at 20-30 minutes.
        antes = DateTime.Now;
        꽫.GarveLiaBackoff.Trying();
        AssertEsperaEntre(20, 30, antes);
    }

    [Fact]
    public void ReiniciarVoltaAPrimeiraFaixa()
    {
        꽫.GarveLiaBackoff.Trying();
        꽫.GarveLiaBackoff.Trying();
        꽫.GarveLiaBackoff.ResetTryCount();
        Assert.False(꽫.GarveLiaBackoff.ShouldIdle);
        Assert.Equal(DateTime.MinValue, FimDaEspera());

        DateTime antes = DateTime.Now;
        꽫.GarveLiaBackoff.Trying();
        AssertEsperaEntre(5, 10, antes);
    }
}

[Collection("GarveLia")]
public class GarveLiaCircuitBreakerTests : IDisposable
{
    public GarveLiaCircuitBreakerTests()
    {
        꽫.GarveLiaCircuitBreaker.ResetTryCount();
    }

    public void Dispose()
    {
        꽫.GarveLiaCircuitBreaker.ResetTryCount();
    }

    private static FieldInfo Fim()
    {
        return typeof(꽫.GarveLiaCircuitBreaker).GetField("_shouldIdleUntil", BindingFlags.NonPublic | BindingFlags.Static);
    }

    [Fact]
    public void FechadoDeixaSeguir()
    {
        Assert.False(꽫.GarveLiaCircuitBreaker.ShouldIdle);
        Assert.True(꽫.GarveLiaCircuitBreaker.ShouldContinue());
        Assert.Equal(0, 꽫.GarveLiaCircuitBreaker.ShouldIdleSeconds());
    }

    [Fact]
    public void UmaFalhaAbreOCircuitoPorCincoMinutos()
    {
        꽫.GarveLiaCircuitBreaker.Trying();
        Assert.True(꽫.GarveLiaCircuitBreaker.ShouldIdle);
        Assert.False(꽫.GarveLiaCircuitBreaker.ShouldContinue());
        Assert.InRange(꽫.GarveLiaCircuitBreaker.ShouldIdleSeconds(), 290, 300);
    }

    [Fact]
    public void NovaFalhaRecomecaOsCincoMinutosSemSomar()
    {
        꽫.GarveLiaCircuitBreaker.Trying();
        Fim().SetValue(null, DateTime.Now.AddMinutes(1));
        꽫.GarveLiaCircuitBreaker.Trying();
        Assert.InRange(꽫.GarveLiaCircuitBreaker.ShouldIdleSeconds(), 290, 300);
    }

    [Fact]
    public void PassadoOPrazoOCircuitoFechaSozinho()
    {
        꽫.GarveLiaCircuitBreaker.Trying();
        Fim().SetValue(null, DateTime.Now.AddSeconds(-1));
        Assert.False(꽫.GarveLiaCircuitBreaker.ShouldIdle);
        Assert.True(꽫.GarveLiaCircuitBreaker.ShouldContinue());
        Assert.Equal(0, 꽫.GarveLiaCircuitBreaker.ShouldIdleSeconds());
    }

    [Fact]
    public void ReiniciarFechaOCircuito()
    {
        꽫.GarveLiaCircuitBreaker.Trying();
        꽫.GarveLiaCircuitBreaker.ResetTryCount();
        Assert.True(꽫.GarveLiaCircuitBreaker.ShouldContinue());
        Assert.Equal(DateTime.MinValue, (DateTime)Fim().GetValue(null));
    }
}
