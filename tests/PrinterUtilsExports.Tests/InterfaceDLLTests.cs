using System;
using System.Diagnostics;
using PrinterUtilsExports;
using Xunit;

// Mono reads the printers from CUPS: the test adds two printers to the running CUPS server
// (cups-daemon) with lpadmin, makes one the default, and removes them. Mono keeps the default
// printer it first read for the life of the AppDomain (and fails on it once it is gone), so each
// check runs in a new AppDomain, as a new start of the host would.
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
        Lpadmin("-p PrinterUtilsA -E -v file:///dev/null");
        Lpadmin("-p PrinterUtilsB -E -v file:///dev/null");
        Lpadmin("-d PrinterUtilsB");
        Assert.Equal("True|PrinterUtilsB", ImpressoraPadrao());

        Lpadmin("-x PrinterUtilsA");
        Lpadmin("-x PrinterUtilsB");
        Assert.Equal("False|", ImpressoraPadrao());
    }
}
