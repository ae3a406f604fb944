using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using SalvaArquivoExports;
using Xunit;

// The dialog is modal: a timer on its thread presses Save or Cancel, as the user would.
public class InterfaceDllTests
{
    private static JObject Salvar(bool salvar)
    {
        string json = null;
        var tela = new Thread(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (!f.Modal) continue;
                    timer.Stop();
                    (salvar ? f.AcceptButton : f.CancelButton).PerformClick();
                    return;
                }
            };
            timer.Start();
            json = InterfaceDll.salvaArquivo("Salvar relatório", Path.GetTempPath(), "relatorio.txt", "Texto|*.txt|Todos|*.*");
            timer.Dispose();
        }) { IsBackground = true };
        tela.SetApartmentState(ApartmentState.STA);
        tela.Start();
        Assert.True(tela.Join(60000), "the dialog did not close");
        return JObject.Parse(json);
    }

    [Fact]
    public void SalvarDevolveOCaminho_CancelarDevolveErro()
    {
        JObject salvo = Salvar(true);
        Assert.Equal(1, (int)salvo["Status"]);
        Assert.Equal(Path.Combine(Path.GetTempPath(), "relatorio.txt"), (string)salvo["CaminhoArquivo"]);

        JObject cancelado = Salvar(false);
        Assert.Equal(-1, (int)cancelado["Status"]);
        Assert.Equal(JTokenType.Null, cancelado["CaminhoArquivo"].Type);
    }
}
