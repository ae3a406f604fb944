using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using App.Settings;
using Xunit;

// A secret file as the store expects it: AES(hash of the "conpwds" files, JSON { SHA-256(user): AES(hash of the "pwds" files, secret) }).
public class ConfigurationExtensionsTests : IDisposable
{
    readonly string pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N"))).FullName;
    public void Dispose() => Directory.Delete(pasta, true);

    string Arquivo(string nome, string texto) { string caminho = Path.Combine(pasta, nome); File.WriteAllText(caminho, texto); return caminho; }

    [Fact]
    public void ImportaOArquivoERestauraOSegredo()
    {
        var con = new List<string> { Arquivo("a.key", "chave-a") };
        var pw = new List<string> { Arquivo("b.key", "chave-b") };
        var aes = new AesCryptoProvider();
        var hash = new PublicHashHelper();
        string json = "{\"" + new HashHelper().ComputeHash("usuario1") + "\":\"" + aes.Encrypt(hash.ComputeFilesHash(pw.ToArray()), "segredo-123") + "\"}";
        string segredo = Arquivo("segredo.dat", aes.Encrypt(hash.ComputeFilesHash(con.ToArray()), json));
        var store = new ConfigurationExtensions(segredo, "Segredo", Arquivo("Prog.exe", ""));

        store.ImportFile("usuario1");
        Assert.False(File.Exists(segredo));
        Assert.Equal("segredo-123", store.Restore("usuario1", con, pw));

        store.ImportFile("usuario1"); // the file is gone: nothing changes
        Assert.Throws<CryptographicException>(() => store.Restore("usuario1", con, con));
    }
}
