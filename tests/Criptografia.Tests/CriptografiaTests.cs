using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Criptografia;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using Xunit;

public class CriptografiaTests
{
    [Fact]
    public void ParGerado_CriptografaPinEPayloadHibrido()
    {
        RsaDesktopKeyPairMaterial par = RsaDesktopKeyPairGenerator.Generate2048();

        string pin;
        using (RSA rsa = CriptografiaRSA.CreateRsaFromPublicKeySpkiBase64(par.PublicKeySpkiBase64))
            pin = CriptografiaRSA.EncryptPinToBase64("1234", rsa);
        var oaep = new OaepEncoding(new RsaEngine(), new Sha256Digest(), new Sha256Digest(), null);
        oaep.Init(false, PrivateKeyFactory.CreateKey(par.PrivateKeyPkcs8Der));
        byte[] cifrado = Convert.FromBase64String(pin);
        Assert.Equal("1234", Encoding.UTF8.GetString(oaep.ProcessBlock(cifrado, 0, cifrado.Length)));

        string pem = "-----BEGIN PUBLIC KEY-----\n" + par.PublicKeySpkiBase64 + "\n-----END PUBLIC KEY-----";
        byte[] dados = Encoding.UTF8.GetBytes("certificado");
        string payload = CriptografiaRSA.EncryptHybridCertificateManagerToBase64(dados, pem);
        Assert.Equal(dados, CriptografiaRSA.DecryptHybridCertificateManagerFromBase64(payload, par.PrivateKeyPkcs8Base64));

        string outraChave = RsaDesktopKeyPairGenerator.Generate2048().PrivateKeyPkcs8Base64;
        Assert.ThrowsAny<Exception>(() => CriptografiaRSA.DecryptHybridCertificateManagerFromBase64(payload, outraChave));
        Assert.Throws<ArgumentException>(() => CriptografiaRSA.CreateRsaFromPublicKeySpkiBase64(" "));
    }

    [Fact]
    public void PayloadHibrido_DecifraComChavePrivadaPkcs1()
    {
        RsaDesktopKeyPairMaterial par = RsaDesktopKeyPairGenerator.Generate2048();
        byte[] dados = Encoding.UTF8.GetBytes("certificado");
        string payload = CriptografiaRSA.EncryptHybridCertificateManagerToBase64(dados, par.PublicKeySpkiBase64);
        byte[] pkcs1 = Org.BouncyCastle.Asn1.Pkcs.PrivateKeyInfo.GetInstance(par.PrivateKeyPkcs8Der).ParsePrivateKey().GetEncoded();
        string pem = "-----BEGIN RSA PRIVATE KEY-----\n" + Convert.ToBase64String(pkcs1) + "\n-----END RSA PRIVATE KEY-----";
        Assert.Equal(dados, CriptografiaRSA.DecryptHybridCertificateManagerFromBase64(payload, pem));
    }

    [Fact]
    public void AES_VetorFixoRepeteEVetorAleatorioNao()
    {
        string fixo = CriptografiaAES.criptografarAESBase64("senha", "chave", false);
        Assert.Equal(fixo, CriptografiaAES.criptografarAESBase64("senha", "chave", false));
        Assert.Equal("senha", CriptografiaAES.descriptografarAESBase64(fixo, "chave", false));

        string aleatorio = CriptografiaAES.criptografarAESBase64("senha", "chave", true);
        Assert.NotEqual(aleatorio, CriptografiaAES.criptografarAESBase64("senha", "chave", true));
        Assert.Equal("senha", CriptografiaAES.descriptografarAESBase64(aleatorio, "chave", true));

        Assert.ThrowsAny<CryptographicException>(() => CriptografiaAES.descriptografarAESBase64(fixo, "outra", false));
    }

    [Fact]
    public void Senha_CriptografaEDescriptografa()
    {
        var senha = new Senha();
        string cifrada = senha.Criptografa("Senha@123");
        Assert.NotEqual("Senha@123", cifrada);
        Assert.Equal("Senha@123", senha.Descriptografa(cifrada));

        // Chave de proxy (placeholder 1..10): cada caractere somado a v + v + posição.
        string proxy = Convert.ToBase64String(Encoding.Unicode.GetBytes("\u0004\u0007"));
        Assert.Equal("\u0001\u0001", senha.DescriptografaProxy(proxy));
    }

    [Fact]
    public void CriptografiaPB_IdaEVolta()
    {
        CriptografiaPB.ibytes = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        Assert.Equal("\u0001\u0002\u0003", CriptografiaPB.ajustaChaveUsuario(new byte[] { 0, 0, 0 }));

        string cifrado = CriptografiaPB.criptografar("abc", CriptografiaPB.TIPO_CHAVE_USUARIO, "iso-8859-1");
        Assert.Equal("bdf", cifrado);
        string base64 = Convert.ToBase64String(Encoding.Unicode.GetBytes(cifrado));
        Assert.Equal("abc", CriptografiaPB.descriptografar(base64));
        // A key character in 0x80-0x9F ("\u2026", byte 0x85) is added and taken off as its Windows-1252 byte.
        CriptografiaPB.ibytes = new byte[] { 66, 0, 0, 0, 0, 0, 0, 0 };
        cifrado = CriptografiaPB.criptografar("usuario1", CriptografiaPB.TIPO_CHAVE_USUARIO, "iso-8859-1");
        Assert.Equal("usuario1", CriptografiaPB.descriptografar(Convert.ToBase64String(Encoding.Unicode.GetBytes(cifrado))));

        Assert.Equal("ação", CriptografiaPB.descriptografarBase64(CriptografiaPB.criptografarBase64("ação")));
        Assert.Equal("a0b0", CriptografiaPB.trocaCaracteres("a;b\\n"));
    }

    [Fact]
    public void CriptVer_DescriptografaArquivoENumeroSerie()
    {
        string chave = "SQL Garrovio";
        byte[] cifrado = new byte[3];
        for (int i = 0; i < 3; i++) cifrado[i] = (byte)("123"[i] + chave[i]);
        string origem = Path.GetTempFileName(), destino = Path.GetTempFileName();
        File.WriteAllBytes(origem, cifrado);

        new CriptografiaCriptVer().Descriptografar(origem, destino);
        Assert.Equal("123", File.ReadAllText(destino));

        // Chave: byte + byte + posição + 1 => "\u0001\u0002"; "AB" => "BD".
        string serie = new CriptografiaCriptVer().ObtemNumeroSerieBase64("AB", new byte[] { 0, 0 });
        Assert.Equal("BD", Encoding.Unicode.GetString(Convert.FromBase64String(serie)));
        File.Delete(origem); File.Delete(destino);
    }
}
