using System;
using System.Diagnostics;
using PrinterUtilsExports;
using Xunit;

// Mono reads the printers from CUPS: the test adds two printers of its own (named after its process)
// to the running CUPS server (cups-daemon) with lpadmin, makes one the default of its process
// (LPDEST, which CUPS puts before the server's default), and removes them; the machine's other
// queues and its default stay as they are. Mono keeps the default printer it first read for the
// life of the AppDomain (and fails on it once it is gone), so each check runs in a new AppDomain,
// as a new start of the host would.
public class InterfaceDLLTests
{
    private static void Lpadmin(string argumentos)
    {
        using (var p = Process.Start(new ProcessStartInfo("lpadmin", argumentos) { UseShellExecute = false, RedirectStandardError = true }))
        {
            string erro = p.StandardError.ReadToEnd();
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, "lpadmin " + argumentos + ": " + erro);
        }
    }

    private static void Verificar() =>
        AppDomain.CurrentDomain.SetData("r", InterfaceDLL.IsDefaultPrinterSet() + "|" + InterfaceDLL.GetDefaultPrinterName());

    private static string ImpressoraPadrao()
    {
        var dominio = AppDomain.CreateDomain("impressoras", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            dominio.DoCallBack(Verificar);
            return (string)dominio.GetData("r");
        }
        finally { AppDomain.Unload(dominio); }
    }

    [Fact]
    public void ImpressoraPadraoEncontradaEAusenteDepoisDeRemovida()
    {
        string a = "PrinterUtilsA" + Process.GetCurrentProcess().Id, b = "PrinterUtilsB" + Process.GetCurrentProcess().Id;
        Lpadmin("-p " + a + " -E -v file:///dev/null");
        Lpadmin("-p " + b + " -E -v file:///dev/null");
        Environment.SetEnvironmentVariable("LPDEST", b);
        Assert.Equal("True|" + b, ImpressoraPadrao());

        Lpadmin("-x " + a);
        Lpadmin("-x " + b);
        Assert.NotEqual(b, ImpressoraPadrao().Split('|')[1]);
    }
}
