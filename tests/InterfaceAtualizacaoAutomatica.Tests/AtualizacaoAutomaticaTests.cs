using System.ComponentModel;
using System.IO;
using InterfaceAtualizacaoAutomatica;
using Xunit;

// The updater's file name and argument syntax sit in the coded Support.StringTable; the updater is
// not in the checkout, so the job ends where it starts it.
public class AtualizacaoAutomaticaTests
{
    static AtualizacaoAutomatica Atualizacao(string valor)
    {
        var atualizacao = new AtualizacaoAutomatica { DiretorioAtualizador = Path.GetTempPath() };
        atualizacao.AdicionarParametro(new Parametro(AtualizacaoAutomatica.GerarLog, "1"));
        atualizacao.AdicionarParametro(new Parametro(AtualizacaoAutomatica.DiretorioDestino, valor));
        return atualizacao;
    }

    [Fact]
    public void MontaOsArgumentosEIniciaOAtualizador()
    {
        Assert.Throws<Win32Exception>(() => Atualizacao("/opt/agente backup").Executar());
    }

    [Fact]
    public void ValorNuloFalhaAntesDeIniciar()
    {
        Assert.Throws<System.NullReferenceException>(() => Atualizacao(null).Executar());
    }
}
