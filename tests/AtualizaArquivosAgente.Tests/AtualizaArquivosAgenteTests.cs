using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using AtualizaArquivosAgente;
using Xunit;

public class AtualizaArquivosAgenteTests
{
    [Fact]
    public void DecodificaPastaEParaOServicoPrimeiro()
    {
        var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AtualizaArquivosAgente.exe") + "\" "
            + Convert.ToBase64String(Encoding.UTF8.GetBytes(@"C:\\Agente\\Downloads"))) { UseShellExecute = false, RedirectStandardOutput = true };
        using (var p = Process.Start(info))
        {
            string[] saida = p.StandardOutput.ReadToEnd().Split('\n');
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(@"C:\Agente\Downloads", saida[0]);
            // Mono has no service control manager: the job stops at the first step, stopping TorreTro.
            Assert.StartsWith("Erro ao parar serviço", saida[1]);
        }
    }

    [Fact]
    public void InstalaComOInstaladorDaPastaBaixada()
    {
        // The stand-in (stubs/AcoesADM) in place of InstalaAgente.exe writes its arguments to AGENTE_STUB_LOG.
        string log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("AGENTE_STUB_LOG", log);
        string pasta = AppDomain.CurrentDomain.BaseDirectory;
        Assert.True(new ControleAplicacao(Path.Combine(pasta, "stub")).instalaAgente());
        Assert.Equal("InstalaAgente.exe: /verysilent | /norestart | /nocloseapplications | /dir=" + pasta, File.ReadAllText(log).Trim());

        File.WriteAllText(log, "");
        Assert.False(new ControleAplicacao(Path.GetTempPath()).instalaAgente());
        Assert.Equal("", File.ReadAllText(log));
        File.Delete(log);
    }
}
