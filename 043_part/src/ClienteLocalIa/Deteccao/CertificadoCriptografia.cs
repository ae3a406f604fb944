/*
 * Builds an RSA public key by parsing a base64 DER SubjectPublicKeyInfo by hand, then uses that
 * key in two ways. CifrarEnvelope does hybrid encryption: a fresh AES-256-CBC key and IV are
 * wrapped with RSA-OAEP-SHA256 and placed in front of the AES ciphertext. CifrarTexto encrypts
 * short text with RSA alone. CriarChaveRsa produces the RSA instance the other two methods take.
 * The DER helpers share one offset passed by ref, and each one advances it past what it reads.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ClienteLocalIa.Deteccao
{
  internal static class CertificadoCriptografia
  {
    public static RSA CriarChaveRsa(string chaveBase64)
    {
      if (string.IsNullOrWhiteSpace(chaveBase64))
        throw new ArgumentException("chave", "chave_vazia");

      // Trim drops surrounding spaces and line breaks, and Convert.FromBase64String throws
      // FormatException on any other invalid character.
      var der = Convert.FromBase64String(chaveBase64.Trim());
      var rsa = AnalisarChavePublicaDer(der);

      // Only modulus and exponent are imported, so the key can encrypt but not decrypt, and the
      // caller must dispose it.
      var cng = new RSACng();
      cng.ImportParameters(rsa);
      return cng;
    }

    public static byte[] CifrarEnvelope(byte[] dados, RSA chave)
    {
      if (dados == null || dados.Length == 0)
        throw new ArgumentException("dados", "dados_nulos_ou_vazios");

      byte[] aesKey;
      byte[] iv;
      byte[] encryptedData;
      byte[] result;

      // The key and IV are random on every call, so encrypting the same data twice gives different
      // output.
      using (var aes = Aes.Create())
      {
        aes.KeySize = 256;
        aes.BlockSize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.GenerateKey();
        aes.GenerateIV();

        aesKey = aes.Key;
        iv = aes.IV;

        using (var encryptor = aes.CreateEncryptor())
        {
          // PKCS7 always pads up to the next multiple of 16, so 20 input bytes give 32 and 16 give
          // 32.
          encryptedData = encryptor.TransformFinalBlock(dados, 0, dados.Length);
        }
      }

      // The inner blob is an int32 key length, the key, an int32 IV length and the IV: 4+32+4+16 =
      // 56 bytes. That fits the OAEP-SHA256 limit, which is 190 bytes for a 2048-bit key.
      using (var msWrapped = new MemoryStream())
      using (var bw = new BinaryWriter(msWrapped))
      {
        bw.Write(aesKey.Length);
        bw.Write(aesKey);
        bw.Write(iv.Length);
        bw.Write(iv);
        bw.Flush();
        result = msWrapped.ToArray();
      }

      var wrappedKeyIv = chave.Encrypt(result, RSAEncryptionPadding.OaepSHA256);

      // The final layout is an int32 length, the RSA block, then the AES ciphertext running to the
      // end with no length prefix. For a 2048-bit key the ciphertext starts at byte 260.
      using (var msFinal = new MemoryStream())
      using (var bw = new BinaryWriter(msFinal))
      {
        bw.Write(wrappedKeyIv.Length);
        bw.Write(wrappedKeyIv);
        bw.Write(encryptedData);
        bw.Flush();
        return msFinal.ToArray();
      }
    }

    public static string CifrarTexto(string texto, RSA chave)
    {
      if (texto == null)
        texto = string.Empty;

      var data = Encoding.UTF8.GetBytes(texto);
      // The whole UTF-8 text goes through RSA, so it must fit the OAEP limit, or Encrypt throws. A
      // null text is encrypted as empty.
      return Convert.ToBase64String(chave.Encrypt(data, RSAEncryptionPadding.OaepSHA256));
    }

    // parser SubjectPublicKeyInfo (DER) com chave RSA PKCS#1 no BIT STRING
    private static RSAParameters AnalisarChavePublicaDer(byte[] der)
    {
      int offset = 0;
      EnsureTag(der, ref offset, 0x30);
      int tamanhoSequencia = ReadLen(der, ref offset);
      int fimSequencia = offset + tamanhoSequencia;

      EnsureTag(der, ref offset, 0x30);
      int tamanhoAlgoritmo = ReadLen(der, ref offset);
      // The AlgorithmIdentifier is skipped whole, and its OID is not read.
      offset += tamanhoAlgoritmo;

      EnsureTag(der, ref offset, 0x03);
      int tamanhoBitString = ReadLen(der, ref offset);
      // The first BIT STRING byte counts the unused bits and must be zero for a byte-aligned key.
      if (der[offset++] != 0x00)
        throw new CryptographicException("bitstring_invalido");

      int tamanhoChave = tamanhoBitString - 1;
      var spki = new byte[tamanhoChave];
      Array.Copy(der, offset, spki, 0, tamanhoChave);
      offset += tamanhoChave;

      int pos = 0;
      EnsureTag(spki, ref pos, 0x30);
      int tamanhoRsa = ReadLen(spki, ref pos);
      int fimRsa = pos + tamanhoRsa;

      // The PKCS#1 RSAPublicKey is a SEQUENCE of the modulus followed by the public exponent.
      var n = ReadInteger(spki, ref pos);
      var e = ReadInteger(spki, ref pos);

      if (pos != fimRsa)
        throw new CryptographicException("sobra_dados_der");

      return new RSAParameters { Modulus = n, Exponent = e };
    }

    private static void EnsureTag(byte[] dados, ref int offset, byte tag)
    {
      if (offset >= dados.Length || dados[offset++] != tag)
        throw new CryptographicException("tag_inesperada_" + tag.ToString("X2"));
    }

    private static int ReadLen(byte[] dados, ref int offset)
    {
      if (offset >= dados.Length)
        throw new CryptographicException("der_curto");

      int first = dados[offset++];
      // In short form the high bit is clear and the byte is the length, from 0 to 127. In long
      // form the low 7 bits count the big-endian length bytes that follow, for example 0x82 0x01
      // 0x0A gives 266.
      if ((first & 0x80) == 0)
        return first;

      int n = first & 0x7F;
      if (n == 0 || n > 4 || offset + n > dados.Length)
        throw new CryptographicException("len_invalido");

      int value = 0;
      for (int i = 0; i < n; i++)
        value = (value << 8) | dados[offset++];

      return value;
    }

    private static byte[] ReadInteger(byte[] dados, ref int offset)
    {
      EnsureTag(dados, ref offset, 0x02);
      int tamanho = ReadLen(dados, ref offset);
      if (tamanho == 0 || offset + tamanho > dados.Length)
        throw new CryptographicException("int_invalido");

      var result = new byte[tamanho];
      Array.Copy(dados, offset, result, 0, tamanho);
      offset += tamanho;

      // DER adds a leading 0x00 when the high bit is set, to keep the value positive.
      // RSAParameters expects unsigned bytes, so a 257-byte modulus starting 00 C3 becomes 256
      // bytes.
      if (tamanho > 1 && result[0] == 0x00 && (result[1] & 0x80) != 0)
      {
        var trimmed = new byte[tamanho - 1];
        Array.Copy(result, 1, trimmed, 0, tamanho - 1);
        return trimmed;
      }

      return result;
    }
  }
}
