using System;
using System.IO;
using CertificadosExports;
using Xunit;

public class CertificadosTests
{
    [Fact]
    public void CarregaPfxEVerificaValidade()
    {
        string nome = "Teste " + Guid.NewGuid().ToString("N");
        string valido = CertificadoTeste.Arquivo(CertificadoTeste.Pfx(nome, "123", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(30)));
        string expirado = CertificadoTeste.Arquivo(CertificadoTeste.Pfx("Expirado", "123", DateTime.Now.AddDays(-30), DateTime.Now.AddDays(-1)));
        try
        {
            Assert.Equal(0, InterfaceDLL.getCertificado(valido, "123"));
            Assert.Equal(nome, InterfaceDLL.getEmitidoPara());
            Assert.Equal(nome, InterfaceDLL.getNomeAmigavel());
            Assert.True(DateTime.Parse(InterfaceDLL.getValidadeFinal()) > DateTime.Now);

            // Windows dá -3 (senha inválida); o Mono não traz o HRESULT 86 e cai no -2.
            Assert.True(InterfaceDLL.getCertificado(valido, "errada") < 0);
            Assert.Equal(-2, InterfaceDLL.getCertificado(valido + ".nao", "123"));
            Assert.Equal(-4, InterfaceDLL.getCertificado(expirado, "123"));
        }
        finally { File.Delete(valido); File.Delete(expirado); }
    }

    [Fact]
    public void InstalaProcuraListaERemove()
    {
        string nome = "Teste " + Guid.NewGuid().ToString("N");
        string pfx = CertificadoTeste.Arquivo(CertificadoTeste.Pfx(nome, "123", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(30)));
        try
        {
            Assert.Equal("", InterfaceDLL.adicionarCertificado(pfx, "123"));
            Assert.Equal(0, InterfaceDLL.verificaCertificadoInstalado(pfx, "123"));
            Assert.Equal(0, InterfaceDLL.getCertificadoInstalado(nome));
            Assert.Contains(nome, InterfaceDLL.getListaCertificados().Split('\t'));

            Assert.Equal("", InterfaceDLL.removerCertificado(nome));
            Assert.Equal(-1, InterfaceDLL.getCertificadoInstalado(nome));
            Assert.Equal(-1, InterfaceDLL.verificaCertificadoInstalado(pfx, "123"));
            Assert.Equal("", InterfaceDLL.removerCertificado(nome));
        }
        finally { InterfaceDLL.removerCertificado(nome); File.Delete(pfx); }
    }
}
