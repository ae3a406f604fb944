using System.Drawing.Printing;
using PrinterUtilsExports;
using Xunit;

// Mono reads the printers from CUPS; with no CUPS server (or no default printer) the check is false.
public class InterfaceDLLTests
{
    [Fact]
    public void NomeDaImpressoraPadraoSegueAVerificacao()
    {
        if (InterfaceDLL.IsDefaultPrinterSet())
            Assert.Equal(new PrinterSettings().PrinterName, InterfaceDLL.GetDefaultPrinterName());
        else
            Assert.Equal("", InterfaceDLL.GetDefaultPrinterName());
    }
}
