using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace Criptografia
{
    /// <summary>
    /// Geração de par RSA 2048 + exports para DER Base64 (par público/privado) via biblioteca C# BouncyCastle.
    /// </summary>
    public static class RsaDesktopKeyPairGenerator
    {
        public static RsaDesktopKeyPairMaterial Generate2048()
        {
            return Generate2048Net452();
        }

        private static RsaDesktopKeyPairMaterial Generate2048Net452()
        {
            using (RSA rsa = CreateRsa2048())
            {
                RSAParameters pub = rsa.ExportParameters(false);
                byte[] spkiDer = EncodeSubjectPublicKeyInfoSpki(pub.Modulus, pub.Exponent);
                byte[] pkcs8Der = EncodePkcs8PrivateKeyFromRsa(rsa);

                return new RsaDesktopKeyPairMaterial
                {
                    PublicKeySpkiDer = spkiDer,
                    PublicKeySpkiBase64 = Convert.ToBase64String(spkiDer),
                    PrivateKeyXml = rsa.ToXmlString(includePrivateParameters: true),
                    PrivateKeyPkcs8Der = pkcs8Der,
                    
                    PrivateKeyPkcs8Base64 = Convert.ToBase64String(pkcs8Der)
                };
            }
        }

        private static RSA CreateRsa2048()
        {
            return new RSACryptoServiceProvider(2048);
        }

        private static byte[] EncodePkcs8PrivateKeyFromRsa(RSA rsa)
        {
            AsymmetricCipherKeyPair keyPair = DotNetUtilities.GetRsaKeyPair(rsa);

            PrivateKeyInfo pki = PrivateKeyInfoFactory.CreatePrivateKeyInfo(keyPair.Private);
            return pki.GetEncoded();
        }

        // ---------------- DER EXPORT ----------------

        private static byte[] EncodeSubjectPublicKeyInfoSpki(byte[] modulus, byte[] exponent)
        {
            byte[] derN;
            byte[] derE;
            byte[] rsaPublicKeyContent;

            derN = EncodeDerIntegerUnsigned(modulus);
            derE = EncodeDerIntegerUnsigned(exponent);

            rsaPublicKeyContent = Concat(derN, derE);

            byte[] rsaPublicKeyDer = EncodeDerBitString(
                EncodeDerSequence(rsaPublicKeyContent)
            );

            byte[] algorithmOid = new byte[] { 6, 9, 42, 134, 72, 134, 247, 13, 1, 1, 1 };
            byte[] algorithmNull = new byte[] { 5, 0 };

            byte[] algorithmIdentifierContent = Concat(algorithmOid, algorithmNull);

            byte[] algorithmIdentifier = EncodeDerSequence(algorithmIdentifierContent);
            
            byte[] subjectPublicKeyInfoContent = Concat(algorithmIdentifier, rsaPublicKeyDer);
            
            return EncodeDerSequence(subjectPublicKeyInfoContent);
        }

        private static byte[] EncodeDerIntegerUnsigned(byte[] value)
        {
            if (value == null || value.Length == 0)
            {
                throw new CryptographicException("INTEGER DER vazio.");
            }

            byte[] hasSigna = value;

            if ((hasSigna[0] & 0x80) != 0)
            {
                byte[] padded = new byte[hasSigna.Length + 1];
                padded[0] = 0x00;
                
                Buffer.BlockCopy(hasSigna, 0, padded, 1, hasSigna.Length);
                
                hasSigna = padded;
            }

            return EncodeDerWrapped(0x02/*primitivo*/, hasSigna);
        }

        private static byte[] EncodeDerLength(int length)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            if (length < 128)
            {
                return new byte[] { (byte)length };
            }

            if (length <= 255)
            {
                return new byte[] { 0x81, (byte)length };
            }

            return new byte[]
            {
                0x82,
                (byte)((length >> 8) & 0xFF),
                (byte)(length & 0xFF)
            };
        }

        // Chama o encodeDerWrapped com 
        // construído sequence, 48, 0x30
        private static byte[] EncodeDerSequence(byte[] content)
        {
             return EncodeDerWrapped(0x30 /*constructed (48)*/, content);
        }

        private static byte[] EncodeDerBitString(byte[] content)
        {
            byte[] b = new byte[content.Length + 1];
            b[0] = 0x00; // zero trailing bits

            Buffer.BlockCopy(content, 0, b, 1, content.Length);

            return EncodeDerWrapped(0x03, b);
        }

        private static byte[] EncodeDerWrapped(byte tag, byte[] content)
        {
            byte[] len = EncodeDerLength(content.Length);
            byte[] wrapped = new byte[1 + len.Length + content.Length];

            wrapped[0] = tag;

            Buffer.BlockCopy(len, 0, wrapped, 1, len.Length);
            Buffer.BlockCopy(content, 0, wrapped, 1 + len.Length, content.Length);

            return wrapped;
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];

            Buffer.BlockCopy(a, 0, r, 0, a.Length);
            Buffer.BlockCopy(b, 0, r, a.Length, b.Length);

            return r;
        }
    }
}
