using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Criptografia
{
    /// <summary>
    /// RSA (OAEP-SHA256 para PIN): PIN em UTF-8. Payload híbrido: RSA-OAEP + AES-256-CBC em Base64.
    /// Prefira chamar CreateRsaFromPublicKeySpkiBase64 uma vez e reutilizar o RSA em múltiplos EncryptPinToBase64.
    /// </summary>
    public static class CriptografiaRSA
    {
        /// <summary>
        /// Interpreta Base64 como DER SubjectPublicKeyInfo (RFC 5280) ou PEM &quot;public&quot;.
        /// Espera base64 
        /// </summary>
        public static RSA CreateRsaFromPublicKeySpkiBase64(string publicKeyRsaBase64)
        {
            if (publicKeyRsaBase64 == null || publicKeyRsaBase64.Trim().Length == 0)
            {
                throw new ArgumentException("publicKeyRsa vazio.", nameof(publicKeyRsaBase64));
            }

            byte[] spki = DecodeBase64PublicKey(publicKeyRsaBase64);
            var parameters = ImportRsaPublicKeyFromSubjectPublicKeyInfo(spki);

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(parameters);

            return rsa;
        }

       /// <summary>
       /// Espera base64
       /// </summary>
        public static string EncryptPinToBase64(string pinPlain, RSA rsaPublic)
        {
            if (pinPlain == null)
            {
                pinPlain = string.Empty;
            }

            byte[] utf8 = Encoding.UTF8.GetBytes(pinPlain);
            byte[] encrypted = EncryptRsaOaepSha256(rsaPublic, utf8);

            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Criptografa bytes com AES-256-CBC (chave/IV aleatórios) e envolve a chave AES com RSA-OAEP-SHA256.
        /// Retorna o payload binário.
        /// </summary>
        public static byte[] EncryptHybridCertificateManager(byte[] plainBytes, string publicKeySpkiBase64)
        {
            if (plainBytes == null)
            {
                throw new ArgumentNullException(nameof(plainBytes));
            }

            using (RSA rsaPublic = CreateRsaFromPublicKeySpkiBase64(publicKeySpkiBase64))
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.KeySize = 256;
                aes.BlockSize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                aes.GenerateKey();
                aes.GenerateIV();

                byte[] key = aes.Key;
                byte[] iv = aes.IV;
                byte[] encryptedData;

                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    encryptedData = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                }

                byte[] encryptedKey = EncryptRsaOaepSha256(rsaPublic, key);
                byte[] payload = BuildCertificateManagerPayload(encryptedKey, iv, encryptedData);

                return payload;
            }
        }

        /// <summary>
        /// Mesmo que EncryptHybridCertificateManager, retornando Base64(payload binário).
        /// </summary>
        public static string EncryptHybridCertificateManagerToBase64(byte[] plainBytes, string publicKeySpkiBase64)
        {
            byte[] payload = EncryptHybridCertificateManager(plainBytes, publicKeySpkiBase64);

            return Convert.ToBase64String(payload);
        }

        /// <summary>
        /// Descriptografa o payload híbrido com a chave privada (DER em Base64 ou PEM).
        /// </summary>
        public static byte[] DecryptHybridCertificateManager(byte[] payload, string privateKeyBase64)
        {
            if (payload == null)
            {
                throw new ArgumentNullException(nameof(payload));
            }

            byte[] privateKeyDer = DecodeBase64PrivateKey(privateKeyBase64);

            return DecryptHybridCertificateManagerBouncyCastle(payload, privateKeyDer);
        }

        public static byte[] DecryptHybridCertificateManagerFromBase64(string payloadBase64, string privateKeyBase64)
        {
            if (payloadBase64 == null)
            {
                throw new ArgumentNullException(nameof(payloadBase64));
            }

            byte[] payload = Convert.FromBase64String(payloadBase64.Trim());

            return DecryptHybridCertificateManager(payload, privateKeyBase64);
        }



        // -------------------------
        // Helpers (ASN.1/DER mínimo)
        // -------------------------

        private static int ReadInt32BigEndian(byte[] buf, ref int off)
        {
            if (off + 4 > buf.Length)
            {
                throw new CryptographicException("Buffer truncado ao ler inteiro BE.");
            }

            int v1 = buf[off] << 24;
            int v2 = buf[off + 1] << 16;
            int v3 = buf[off + 2] << 8;
            int v4 = buf[off + 3];
            int v = v1 | v2 | v3 | v4;

            off += 4;

            return v;
        }

        /// <summary>
        /// <c>publicKeyRsa</c> é tipicamente o texto PEM inteiro ou apenas o Base64 interno (entre BEGIN/END).
        /// .NET <see cref="Convert.FromBase64String"/> rejeita espaços/newlines; também aceitamos Base64URL.
        /// </summary>
        private static byte[] DecodeBase64PublicKey(string input)
        {
            return DecodeBase64KeyBlob(
                input,
                "pública",
                "DER em Base64 ou PEM SPKI");
        }

        private static byte[] DecodeBase64PrivateKey(string input)
        {
            return DecodeBase64KeyBlob(
                input,
                "privada",
                "DER em Base64 ou PEM PKCS#8/PKCS#1");
        }

        /// <summary>
        /// Mesmo critério de pré-processamento que a chave pública (PEM ou DER em Base64/URL-safe).
        /// </summary>
        private static byte[] DecodeBase64KeyBlob(string input, string keyRole, string formatHint)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            string s = input.Trim();

            if (s.Length == 0)
            {
                throw new FormatException("Base64 da chave " + keyRole + " está vazio.");
            }

            int strip;

            if (s.StartsWith("-----BEGIN", StringComparison.Ordinal))
            {
                StringBuilder sb = new StringBuilder();
                string[] lines = s.Split(new[]
                {
                    '\r', '\n'
                }, StringSplitOptions.RemoveEmptyEntries);
                bool inside = false;

                for (int i = 0; i < lines.Length; i++)
                {
                    string l = lines[i].Trim();

                    if (l.StartsWith("-----BEGIN", StringComparison.Ordinal))
                    {
                        inside = true;
                        continue;
                    }

                    if (l.StartsWith("-----END", StringComparison.Ordinal))
                    {
                        break;
                    }

                    if (inside)
                    {
                        sb.Append(l);
                    }
                }

                s = sb.ToString();
            }
            else
            {
                StringBuilder stripWs = new StringBuilder(s.Length);

                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];

                    if (!char.IsWhiteSpace(c))
                    {
                        stripWs.Append(c);
                    }
                }

                s = stripWs.ToString();
            }

            if (s.Length == 0)
            {
                throw new FormatException("Base64 da chave " + keyRole + " está vazio após remover PEM/espaços.");
            }

            s = s.Replace('-', '+').Replace('_', '/');

            // Se o resto da divisão por 4 for 1, o Base64 está inválido.
            strip = s.Length % 4;

            if (strip == 1)
            {
                throw new FormatException(
                    "Comprimento inválido para Base64 (verifique se a chave está completa e sem caracteres a mais).");
            }

            if (strip == 2)
            {
                s += "==";
            }
            else if (strip == 3)
            {
                s += "=";
            }

            try
            {
                return Convert.FromBase64String(s);
            }
            catch (FormatException ex)
            {
                throw new FormatException("Base64 inválido na chave " + keyRole + " (use " + formatHint + ").", ex);
            }
        }

        private static byte[] EncryptRsaOaepSha256(RSA rsaPublic, byte[] plaintext)
        {
            var rsaParameters = rsaPublic.ExportParameters(false);

            var rsaParams = new RsaKeyParameters(
                false,
                new BigInteger(1, rsaParameters.Modulus),
                new BigInteger(1, rsaParameters.Exponent)
            );

            OaepEncoding oaep = new OaepEncoding(
                new RsaEngine(),
                new Sha256Digest(),
                new Sha256Digest(),
                null
            );

            oaep.Init(true, rsaParams);

            return oaep.ProcessBlock(plaintext, 0, plaintext.Length);
        }

        private static byte[] DecryptHybridCertificateManagerBouncyCastle(byte[] payload, byte[] privateKeyDer)
        {
            var privKey = CreateRsaPrivateKeyParameters(privateKeyDer);

            int off = 0;
            int encLen = ReadInt32BigEndian(payload, ref off);

            if (encLen <= 0 || encLen > 512)
            {
                throw new CryptographicException("Payload híbrido inválido (comprimento da chave RSA).");
            }

            if (off + encLen + 16 > payload.Length)
            {
                throw new CryptographicException("Payload híbrido inválido (comprimento da chave RSA).");
            }

            byte[] encryptedKey = new byte[encLen];
            Buffer.BlockCopy(payload, off, encryptedKey, 0, encLen);
            off += encLen;

            byte[] iv = new byte[16];
            Buffer.BlockCopy(payload, off, iv, 0, 16);
            off += 16;

            int dataLen = payload.Length - off;
            byte[] encryptedData = new byte[dataLen];
            Buffer.BlockCopy(payload, off, encryptedData, 0, dataLen);

            // 1) Unwrap AES key com RSA-OAEP-SHA256
            byte[] aesKey = DecryptRsaOaepSha256BouncyCastle(privKey, encryptedKey);

            // 2) AES-CBC PKCS7
            using (var aes = new System.Security.Cryptography.RijndaelManaged())
            {
                aes.KeySize = 256;
                aes.Mode = System.Security.Cryptography.CipherMode.CBC;
                aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                aes.Key = aesKey;
                aes.IV = iv;

                using (var dec = aes.CreateDecryptor())
                {
                    return dec.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
                }
            }
        }

        private static RsaPrivateCrtKeyParameters CreateRsaPrivateKeyParameters(byte[] privateKeyDer)
        {
            var seq = (Org.BouncyCastle.Asn1.Asn1Sequence)Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(privateKeyDer);

            // PKCS#1 RSAPrivateKey: segundo elemento é INTEGER (modulus); PKCS#8 tem AlgorithmIdentifier.
            if (seq.Count > 1 && seq[1] is Org.BouncyCastle.Asn1.DerInteger)
            {
                var k = Org.BouncyCastle.Asn1.Pkcs.RsaPrivateKeyStructure.GetInstance(seq);

                return new RsaPrivateCrtKeyParameters(
                    k.Modulus, k.PublicExponent, k.PrivateExponent,
                    k.Prime1, k.Prime2, k.Exponent1, k.Exponent2, k.Coefficient);
            }

            return (RsaPrivateCrtKeyParameters)Org.BouncyCastle.Security.PrivateKeyFactory.CreateKey(privateKeyDer);
        }

        private static byte[] DecryptRsaOaepSha256BouncyCastle(RsaPrivateCrtKeyParameters priv, byte[] ciphertext)
        {
            var oaep = new OaepEncoding(
                new RsaEngine(),
                new Sha256Digest(),
                new Sha256Digest(),
                null);

            oaep.Init(false, priv);
            return oaep.ProcessBlock(ciphertext, 0, ciphertext.Length);
        }

        /// <summary>
        /// Formato: [encKeyLen:4BE][encKey][iv:16][encData]
        /// </summary>
        private static byte[] BuildCertificateManagerPayload(byte[] encryptedKey, byte[] iv, byte[] encryptedData)
        {
            byte[] combined = new byte[4 + encryptedKey.Length + 16 + encryptedData.Length];

            int off = 0;
            combined[off++] = (byte)(encryptedKey.Length >> 24);
            combined[off++] = (byte)(encryptedKey.Length >> 16);
            combined[off++] = (byte)(encryptedKey.Length >> 8);
            combined[off++] = (byte)encryptedKey.Length;

            Buffer.BlockCopy(encryptedKey, 0, combined, off, encryptedKey.Length);
            off += encryptedKey.Length;

            Buffer.BlockCopy(iv, 0, combined, off, 16);
            off += 16;

            Buffer.BlockCopy(encryptedData, 0, combined, off, encryptedData.Length);

            return combined;
        }

        /// <summary>
        /// Importa SubjectPublicKeyInfo DER (X.509 SPKI, RFC 5280) com RSAPublicKey interno (PKCS#1, RFC 8017).
        /// </summary>
        private static RSAParameters ImportRsaPublicKeyFromSubjectPublicKeyInfo(byte[] spki)
        {
            int off = 0;

            ReadExpectTag(spki, ref off, 0x30);
            int totalLen = ReadLength(spki, ref off);
            int end = off + totalLen;

            // AlgorithmIdentifier: OID + NULL
            ReadExpectTag(spki, ref off, 0x30);
            int algLen = ReadLength(spki, ref off);
            off += algLen;

            // BIT STRING com RSAPublicKey interno
            ReadExpectTag(spki, ref off, 0x03);
            int bitLen = ReadLength(spki, ref off);

            if (spki[off++] != 0)
            {
                throw new CryptographicException("BIT STRING RSA com bits não utilizados não suportado.");
            }

            int innerLen = bitLen - 1;
            byte[] inner = new byte[innerLen];
            Array.Copy(spki, off, inner, 0, innerLen);
            off += innerLen;

            int innerOff = 0;

            ReadExpectTag(inner, ref innerOff, 0x30);

            int seqLen = ReadLength(inner, ref innerOff);
            int seqEnd = innerOff + seqLen;

            byte[] modulus = ReadInteger(inner, ref innerOff);
            byte[] exponent = ReadInteger(inner, ref innerOff);

            if (innerOff != seqEnd)
            {
                throw new CryptographicException("RSAPublicKey DER com tamanho inesperado.");
            }

            RSAParameters p = new RSAParameters
            {
                Modulus = modulus,
                Exponent = exponent
            };

            return p;
        }

        private static void ReadExpectTag(byte[] buf, ref int off, byte tag)
        {
            // verifica se não passou do fim do array
            if (off >= buf.Length)
            {
                throw new CryptographicException("DER inválido: tag esperada 0x" + tag.ToString("X2"));
            }

            // verifica se registro atual é o tag esperado
            // e avança o ponteiro
            if (buf[off++] != tag)
            {
                throw new CryptographicException(
                    "DER inválido: tag esperada 0x" + tag.ToString("X2"));
            }
        }

        private static int ReadLength(byte[] buf, ref int off)
        {
            if (off >= buf.Length)
            {
                throw new CryptographicException("DER truncado.");
            }

            int first = buf[off++];

            if ((first & 0x80) == 0)
            {
                return first;
            }

            int count = first & 0x7F;

            if (count == 0 || count > 4 || off + count > buf.Length)
            {
                throw new CryptographicException("DER comprimento inválido.");
            }

            int len = 0;

            for (int i = 0; i < count; i++)
            {
                len = (len << 8) | buf[off++];
            }

            return len;
        }

        private static byte[] ReadInteger(byte[] buf, ref int off)
        {
            ReadExpectTag(buf, ref off, 0x02);

            int len = ReadLength(buf, ref off);

            if (len == 0 || off + len > buf.Length)
            {
                throw new CryptographicException("INTEGER inválido.");
            }

            byte[] val = new byte[len];
            Array.Copy(buf, off, val, 0, len);
            off += len;

            // Remove zero-byte de sinal quando o MSB da magnitude é 1 (INTEGER positivo no DER).
            if (len > 1 && val[0] == 0x00 && (val[1] & 0x80) != 0)
            {
                byte[] trimmed = new byte[len - 1];
                Array.Copy(val, 1, trimmed, 0, len - 1);

                return trimmed;
            }

            return val;
        }
    }

    [Serializable]
    public class CriptografiaRSAException : Exception
    {
        public CriptografiaRSAException() { }
        public CriptografiaRSAException(string message) : base(message) { }
        public CriptografiaRSAException(string message, Exception innerException) : base(message, innerException) { }
    }
}
