using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using BcX509 = Org.BouncyCastle.X509;

/// <summary>Certificados de teste (RSA 2048, autoassinados) feitos na hora, em PFX.</summary>
public static class CertificadoTeste
{
    public static byte[] Pfx(string nome, string senha, DateTime inicio, DateTime fim)
    {
        var gerador = new RsaKeyPairGenerator();
        gerador.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
        AsymmetricCipherKeyPair par;
        // A chave lida do repositório do Mono passa ao BoringSSL com um zero à esquerda quando
        // D, DP, DQ ou InverseQ é curto, e ele a recusa calado: só chaves de tamanho cheio.
        do par = gerador.GenerateKeyPair();
        while (!Cheia((RsaPrivateCrtKeyParameters)par.Private));

        var dn = new X509Name("CN=" + nome);
        var cert = new BcX509.X509V3CertificateGenerator();
        cert.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
        cert.SetIssuerDN(dn);
        cert.SetSubjectDN(dn);
        cert.SetNotBefore(inicio.ToUniversalTime());
        cert.SetNotAfter(fim.ToUniversalTime());
        cert.SetPublicKey(par.Public);
        BcX509.X509Certificate x509 = cert.Generate(new Asn1SignatureFactory("SHA256WITHRSA", par.Private));

        Pkcs12Store store = new Pkcs12StoreBuilder().Build();
        store.SetKeyEntry(nome, new AsymmetricKeyEntry(par.Private), new[] { new X509CertificateEntry(x509) });
        using (var ms = new MemoryStream())
        {
            store.Save(ms, senha.ToCharArray(), new SecureRandom());
            return ms.ToArray();
        }
    }

    static bool Cheia(RsaPrivateCrtKeyParameters k)
    {
        int bits = k.Modulus.BitLength;
        return k.Exponent.BitLength > bits - 8 && k.DP.BitLength > bits / 2 - 8 && k.DQ.BitLength > bits / 2 - 8 && k.QInv.BitLength > bits / 2 - 8;
    }

    public static string Arquivo(byte[] pfx)
    {
        string caminho = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pfx");
        File.WriteAllBytes(caminho, pfx);
        return caminho;
    }
}
