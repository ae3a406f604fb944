using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SolutionCenterComponents.Enums;
using SolutionCenterComponents.Models;
using SolutionCenterComponents.Services;
using SolutionCenterComponents.Views;
using Xunit;

// The dialogs are modal: a timer on their thread acts as the user once the dialog is up.
public class DialogosTests
{
    private static T Mostrar<T>(Func<T> mostrar, Action<Form> usuario)
    {
        T resultado = default(T);
        var tela = new Thread(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (!f.Modal) continue;
                    timer.Stop();
                    usuario(f);
                    return;
                }
            };
            timer.Start();
            resultado = mostrar();
            timer.Dispose();
        }) { IsBackground = true };
        tela.SetApartmentState(ApartmentState.STA);
        tela.Start();
        Assert.True(tela.Join(60000), "the dialog did not close");
        return resultado;
    }

    private static Button Botao(Form f, string nome) => (Button)f.Controls.Find(nome, true)[0];

    [Fact]
    public void DialogosDevolvemOBotaoClicado()
    {
        var dto = new SolutionCenterComponentsDTO("Deseja continuar?", "Backup", IconsMessage.Question, SolutionCenterCodeConstants.ServicoEspecificadoNaoExiste, null, null, "Continuar", "Parar");
        string visto = null;
        Assert.Equal(DialogResult.No, Mostrar(() => WindowSolutionMessageBoxYesNo.show(dto), f =>
        {
            visto = f.Text + "|" + Botao(f, "buttonYes").Text + "|" + Botao(f, "buttonNo").Text + "|" + (Botao(f, "buttonSolution").Image != null);
            Botao(f, "buttonNo").PerformClick();
        }));
        Assert.Equal("Backup|Continuar|Parar|True", visto);
        Mostrar(() => { WindowSolutionMessageBox.show(dto); return 0; }, f => Botao(f, "buttonOk").PerformClick());

        Assert.Throws<Exception>(() => new SolutionCenterComponentsDTO("m", "t", IconsMessage.Error, "", null, null));
        Assert.Equal("8017", new CheckerSolutionIdForException().SolutionIdForException(1060));
        Assert.Null(new CheckerSolutionIdForException().SolutionIdForException(5));
    }

    // Mono opens a URL by looking it up as a program on PATH: a script at that path stands in for
    // the browser, so it runs only when the dialog asks for exactly this URL.
    [Theory]
    [InlineData("demo", "help-demo-bm")]
    [InlineData("Qa", "help-qed-bm")]
    [InlineData(null, "help")]
    public void SolucaoAbreOArtigoDoAmbiente(string ambiente, string host)
    {
        using (RegistryKey chave = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\AgenteTeste\SolutionCenter"))
        {
            if (ambiente == null) chave.DeleteValue("Ambiente", false);
            else chave.SetValue("Ambiente", ambiente);
        }
        string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        string navegador = Path.Combine(pasta, "https:", host + ".vendor-support.example", "central", "faces", "solucao.html?codigo=3131&noSerie=42");
        string aberto = Path.Combine(pasta, "aberto");
        Directory.CreateDirectory(Path.GetDirectoryName(navegador));
        File.WriteAllText(navegador, "#!/bin/sh\ntouch '" + aberto + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x \"" + navegador + "\"").WaitForExit();
        Environment.SetEnvironmentVariable("PATH", pasta + ":" + Environment.GetEnvironmentVariable("PATH"));

        var dto = new SolutionCenterComponentsDTO("Sem espaço", "Backup", IconsMessage.Warning, "3131",
            new RegeditDTO { PathRegeditDomain = @"SOFTWARE\AgenteTeste\SolutionCenter", FieldToGetInRegedit = "Ambiente" },
            new UserDataDTO { serieNumber = "42" });
        Exception erro = null;
        Mostrar(() => { WindowSolutionMessageBox.show(dto); return 0; }, f =>
        {
            try { Botao(f, "buttonSolution").PerformClick(); } catch (Exception ex) { erro = ex; }
            Botao(f, "buttonOk").PerformClick();
        });
        Assert.Null(erro);
        for (int i = 0; i < 50 && !File.Exists(aberto); i++) Thread.Sleep(100);
        Assert.True(File.Exists(aberto));
        Directory.Delete(pasta, true);
    }
}
