using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using UteisExports472;
using UteisExports472.Extensions;
using UteisExports472.Structures;
using Xunit;

public class UteisExports472Tests
{
    [Fact]
    public void Regex()
    {
        Assert.Equal("123", InterfaceDLL.ExecutarRegexMatch("abc123def45", @"\d+"));
        Assert.Equal("", InterfaceDLL.ExecutarRegexMatch("abc", @"\d+"));
        Assert.Equal("9#2#45", InterfaceDLL.GetLastRegexMatchOrDefault("abc123def45", @"(\d+)", "x"));
        Assert.Equal("-1##x", InterfaceDLL.GetLastRegexMatchOrDefault("abc", @"(\d+)", "x"));
    }

    [Fact]
    public void GeraQRCodeLegivel()
    {
        string arquivo = Path.GetTempFileName();
        File.WriteAllText(arquivo, Convert.ToBase64String(Encoding.Unicode.GetBytes("https://exemplo/ação?x=1")), Encoding.Unicode);
        string png = InterfaceDLL.GerarQRCode(arquivo, 200);
        File.Delete(arquivo);

        using (var imagem = new Bitmap(new MemoryStream(Convert.FromBase64String(png))))
        {
            Assert.Equal(200, imagem.Width);
            Assert.Equal("https://exemplo/ação?x=1", new ZXing.BarcodeReader().Decode(imagem).Text);
        }
    }

    [Fact]
    public void IniciaProcessoELeSaida()
    {
        Assert.Equal("ola\n", InterfaceDLL.IniciarProcess("/bin/echo", Path.GetTempPath(), "ola"));
        Assert.Equal("erro\n", InterfaceDLL.IniciarProcess("/bin/sh", Path.GetTempPath(), "-c \"echo saida; echo erro 1>&2\""));
        Assert.StartsWith("Error: ", InterfaceDLL.IniciarProcess("/nao/existe", Path.GetTempPath(), ""));
    }

    [Fact]
    public void IniciaProcessoQueEscreveMuitoNoErroSemTravar()
    {
        var chamada = System.Threading.Tasks.Task.Run(() => InterfaceDLL.IniciarProcess("/bin/sh", Path.GetTempPath(), "-c \"head -c 200000 /dev/zero 1>&2; echo fim\""));

        Assert.True(chamada.Wait(60000));
        Assert.Equal(200000, chamada.Result.Length);
    }

    [Fact]
    public void AssinaPdf()
    {
        string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
        using (var saida = new FileStream(pdf, FileMode.Create))
        {
            var documento = new Document();
            PdfWriter.GetInstance(documento, saida);
            documento.Open();
            documento.Add(new Paragraph("Documento de teste"));
            documento.Close();
        }
        string pfx = CertificadoTeste.Arquivo(CertificadoTeste.Pfx("Assinante Teste", "123", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(30)));
        try
        {
            Assert.Equal("Sucesso", InterfaceDLL.GerarAssinatura(pdf, pfx, "123"));

            var leitor = new PdfReader(pdf);
            AcroFields campos = leitor.AcroFields;
            string nome = campos.GetSignatureNames().Cast<string>().Single();
            PdfPkcs7 pkcs7 = campos.VerifySignature(nome);
            Assert.True(pkcs7.Verify());
            Assert.Equal("Assinado digitalmente por Assinante Teste", pkcs7.Reason);
            leitor.Close();

            Assert.Contains("CryptographicException", InterfaceDLL.GerarAssinatura(pdf, pfx, "errada"));
        }
        finally { File.Delete(pdf); File.Delete(pfx); }
    }

    [Fact]
    public void OrdenaTabelasDeExclusao()
    {
        // GEEMPRE <- A <- B <- C, D primária (sem chave estrangeira), B também depende de D.
        Tabela[] tabelas = { "GEEMPRE", "A", "B", "C", "D" };
        Relacao[] relacoes = { ("GEEMPRE", "A"), ("A", "B"), ("D", "B"), ("B", "C") };
        Tabela[] primarias = tabelas.GetTabelasPrimarias(relacoes).ToArray();
        Assert.Equal(new[] { "D" }, primarias.Select(t => t.Nome));
        Assert.Equal(new[] { "A", "B", "C" }, tabelas.GetTabelasEstrangeiras(relacoes, primarias).Select(t => t.Nome));

        Assert.Equal("INSERT X VALUES('GEEMPRE', 0),('O''K', 1)" + Environment.NewLine + ";",
            "INSERT X VALUES".AppendTabelas(new System.Collections.Generic.List<Tabela> { "GEEMPRE", "O'K" }));
    }
}
