using System;
using System.Diagnostics;
using Microsoft.Win32;
using Xunit;
using Exports = Platform_Exports.InterfaceDLL;

// The exports the host calls; the registry is Mono's (MONO_REGISTRY_PATH).
public class InterfaceDLLTests
{
    [Fact]
    public void ProcessosEComandos()
    {
        Assert.True(Exports.processoRodando(Process.GetCurrentProcess().ProcessName));
        Assert.False(Exports.processoRodando("processo-que-nao-existe"));
        bool unix = Environment.OSVersion.Platform == PlatformID.Unix;
        Assert.Equal(3, Exports.executarComando(unix ? "sh" : "cmd", unix ? "-c \"exit 3\"" : "/c exit 3"));
        Assert.Equal(-1, Exports.executarComando("comando-que-nao-existe", ""));
        Assert.False(string.IsNullOrEmpty(Exports.getLastError()));
    }

    [Fact]
    public void ReleaseDoNet4DecideTls12()
    {
        using (RegistryKey chave = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
        {
            object antes = chave.GetValue("Release");
            try
            {
                chave.SetValue("Release", 379893);
                Assert.True(Exports.versaoNETPermiteTLS1_2());
                chave.SetValue("Release", 378758);
                Assert.False(Exports.versaoNETPermiteTLS1_2());
                chave.DeleteValue("Release");
                Assert.False(Exports.versaoNETPermiteTLS1_2());
            }
            finally
            {
                if (antes != null) chave.SetValue("Release", antes);
            }
        }
    }

    [Fact]
    public void AdaptadoresENomes()
    {
        int placas = Exports.GetCountNIC();
        Assert.True(placas == -1 || placas > 0);
        Assert.Equal(Exports.GetIndexMacAdress(0), Exports.GetMacAddress());
        Assert.Equal("", Exports.GetIndexMacAdress(Math.Max(placas, 0)));
        Assert.Equal("", Exports.GetIndexMacAdress(-1));

        Assert.Equal("127.0.0.1", Exports.GetIPAddressFromMachineName(Exports.GetMachineNameFromIPAddress("127.0.0.1")));
        Assert.Equal("", Exports.GetIPAddressFromMachineName("nome-que-nao-existe.invalid"));
        Assert.True(Exports.ValidateIP("192.168.0.1"));
        Assert.False(Exports.ValidateIP("192.168.0.300"));
    }
}
