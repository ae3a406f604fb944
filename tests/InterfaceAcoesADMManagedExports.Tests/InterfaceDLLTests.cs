using System;
using System.IO;
using InterfaceAcoesADMManagedExports;
using Xunit;

// Calls the exports in the order the host does; the stand-in AcoesADM.exe (stubs/AcoesADM) writes
// the arguments it got to the file named by AGENTE_STUB_LOG.
public class InterfaceDLLTests
{
    [Fact]
    public void ExecutaAcoesComSeusParametros()
    {
        string log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", log);
        Assert.Equal(0, InterfaceDLL.adicionarAcao("GravarHKLM"));
        Assert.Equal(0, InterfaceDLL.adicionarParametroAcao("GravarHKLM", "@CaminhoChave", @"SOFTWARE\Teste"));
        Assert.Equal(0, InterfaceDLL.adicionarAcao("DefinirInicializacaoServico"));
        Assert.Equal(0, InterfaceDLL.adicionarParametroAcao("DefinirInicializacaoServico", "@Servico", "TorreTro"));
        Assert.Equal(0, InterfaceDLL.adicionarParametroAcao("GravarHKLM", "@Valor", "a b"));
        Assert.Equal(0, InterfaceDLL.setCaminhoAplicacao(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stub")));
        Assert.Equal(0, InterfaceDLL.executarAcoesADM());
        Assert.Equal(@"AcoesADM.exe: /GravarHKLM | @CaminhoChave=SOFTWARE\Teste | @Valor=a b | /DefinirInicializacaoServico | @Servico=TorreTro",
            File.ReadAllText(log).Trim());
        File.Delete(log);
        Assert.Equal("Senha çá", InterfaceDLL.descriptografarBase64(InterfaceDLL.criptografarBase64("Senha çá")));
    }

    [Fact]
    public void SemAcoesOuSemOPrograma_RetornaErro()
    {
        Assert.Equal(-1, InterfaceDLL.executarAcoesADM());
        InterfaceDLL.adicionarAcao("GravarHKLM");
        InterfaceDLL.setCaminhoAplicacao(Path.GetTempPath());
        Assert.Equal(-1, InterfaceDLL.executarAcoesADM());
        Assert.StartsWith("Erro executarAcoesADM: System.ComponentModel.Win32Exception", InterfaceDLL.getMensagemErro());
        Assert.Equal(-1, InterfaceDLL.executarAcoesADM());
    }
}
