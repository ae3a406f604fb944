/*
 * Encrypts data for an RSA public key and decrypts it with the matching private key. Public keys
 * arrive as Base64 DER or PEM SubjectPublicKeyInfo, and a small DER reader here pulls out the
 * modulus and exponent. Private keys are imported as PKCS#8, with PKCS#1 as the fallback. A PIN is
 * encrypted directly with RSA-OAEP-SHA256, while byte arrays use a hybrid scheme: a fresh
 * AES-256-CBC key encrypts the data and RSA-OAEP-SHA256 wraps that key. The payload is a 4-byte
 * big-endian wrapped-key length, the wrapped key, a 16-byte IV and the ciphertext, and decryption
 * reads it back in that order.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Criptografia;

public static class CriptografiaRSA
{
	/// <summary>
	/// Rejects null or blank input, decodes the Base64 or PEM text, parses the SPKI into modulus
	/// and exponent, and returns a new RSA instance that the caller owns and must dispose.
	/// </summary>
	public static RSA CreateRsaFromPublicKeySpkiBase64(string publicKeyRsaBase64)
	{
		if (publicKeyRsaBase64 == null || publicKeyRsaBase64.Trim().Length == 0)
		{
			throw new ArgumentException("publicKeyRsa vazio.", "publicKeyRsaBase64");
		}
		RSAParameters parameters = ImportRsaPublicKeyFromSubjectPublicKeyInfo(DecodeBase64PublicKey(publicKeyRsaBase64));
		RSA rSA = RSA.Create();
		rSA.ImportParameters(parameters);
		return rSA;
	}

	/// <summary>
	/// A null PIN becomes an empty string, so an empty plaintext is encrypted instead of throwing.
	/// The OAEP ciphertext always has the length of the key modulus, for example 256 bytes for a
	/// 2048-bit key, before Base64 encoding.
	/// </summary>
	public static string EncryptPinToBase64(string pinPlain, RSA rsaPublic)
	{
		if (pinPlain == null)
		{
			pinPlain = string.Empty;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(pinPlain);
		return Convert.ToBase64String(EncryptRsaOaepSha256(rsaPublic, bytes));
	}

	/// <summary>
	/// Key and IV are random on each call, so the same input gives a different payload every time.
	/// PKCS7 always adds at least one byte, which rounds the ciphertext up to the next multiple of
	/// 16: 20 bytes become 32, and 32 become 48.
	/// </summary>
	public static byte[] EncryptHybridCertificateManager(byte[] plainBytes, string publicKeySpkiBase64)
	{
		if (plainBytes == null)
		{
			throw new ArgumentNullException("plainBytes");
		}
		using RSA rSA = CreateRsaFromPublicKeySpkiBase64(publicKeySpkiBase64);
		using Aes aes = Aes.Create();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.GenerateKey();
		aes.GenerateIV();
		byte[] key = aes.Key;
		byte[] iV = aes.IV;
		byte[] encryptedKey;
		byte[] encryptedData;
		using (ICryptoTransform cryptoTransform = aes.CreateEncryptor())
		{
			encryptedData = cryptoTransform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
		}
		// Only the 32-byte AES key is wrapped with RSA, so the plaintext size is not limited by
		// the RSA key size.
		encryptedKey = EncryptRsaOaepSha256(rSA, key);
		return BuildCertificateManagerPayload(encryptedKey, iV, encryptedData);
	}

	public static string EncryptHybridCertificateManagerToBase64(byte[] plainBytes, string publicKeySpkiBase64)
	{
		return Convert.ToBase64String(EncryptHybridCertificateManager(plainBytes, publicKeySpkiBase64));
	}

	/// <summary>
	/// Tries PKCS#8 first and falls back to a PKCS#1 RSAPrivateKey on CryptographicException. If
	/// the fallback also fails, its exception reaches the caller.
	/// </summary>
	public static byte[] DecryptHybridCertificateManager(byte[] payload, string privateKeyBase64)
	{
		if (payload == null)
		{
			throw new ArgumentNullException("payload");
		}
		byte[] array = DecodeBase64PrivateKey(privateKeyBase64);
		using RSA rSA = RSA.Create();
		try
		{
			rSA.ImportPkcs8PrivateKey(array, out var _);
		}
		catch (CryptographicException)
		{
			rSA.ImportRSAPrivateKey(array, out var _);
		}
		return DecryptHybridCertificateManagerCore(payload, rSA);
	}

	public static byte[] DecryptHybridCertificateManagerFromBase64(string payloadBase64, string privateKeyBase64)
	{
		if (payloadBase64 == null)
		{
			throw new ArgumentNullException("payloadBase64");
		}
		// Only trims the payload text, unlike key decoding, so it is not translated from URL-safe
		// Base64 and its padding is not repaired.
		byte[] payload = Convert.FromBase64String(payloadBase64.Trim());
		return DecryptHybridCertificateManager(payload, privateKeyBase64);
	}

	/// <summary>
	/// Reads the layout written by BuildCertificateManagerPayload. A wrapped-key length of 0, above
	/// 512 bytes, or too long to leave room for itself plus the IV is rejected. With a 2048-bit key
	/// the length is 256, the IV starts at offset 260 and the ciphertext at 276.
	/// </summary>
	private static byte[] DecryptHybridCertificateManagerCore(byte[] payload, RSA rsaPrivate)
	{
		int off = 0;
		int num = ReadInt32BigEndian(payload, ref off);
		if (num <= 0 || num > 512 || off + num + 16 > payload.Length)
		{
			throw new CryptographicException("Payload híbrido inválido (comprimento da chave RSA).");
		}
		byte[] array = new byte[num];
		Buffer.BlockCopy(payload, off, array, 0, num);
		off += num;
		byte[] array2 = new byte[16];
		Buffer.BlockCopy(payload, off, array2, 0, 16);
		off += 16;
		// Everything after the IV is AES ciphertext, and no trailing length or authentication tag
		// is read.
		int num2 = payload.Length - off;
		if (num2 < 0)
		{
			throw new CryptographicException("Payload híbrido truncado.");
		}
		byte[] array3 = new byte[num2];
		Buffer.BlockCopy(payload, off, array3, 0, num2);
		// Uses the same OAEP-SHA256 padding as the encrypting side. A wrong private key or altered
		// wrapped key throws CryptographicException here, before AES runs.
		byte[] key = rsaPrivate.Decrypt(array, RSAEncryptionPadding.OaepSHA256);
		return Aes256CbcPkcs7Decrypt(array3, key, array2);
	}

	/// <summary>
	/// The block size keeps its 128-bit default, matching the 16-byte IV. A wrong key or damaged
	/// ciphertext usually surfaces as a padding CryptographicException from TransformFinalBlock.
	/// </summary>
	private static byte[] Aes256CbcPkcs7Decrypt(byte[] cipherText, byte[] key, byte[] iv)
	{
		using Aes aes = Aes.Create();
		aes.KeySize = 256;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = key;
		aes.IV = iv;
		using ICryptoTransform cryptoTransform = aes.CreateDecryptor();
		return cryptoTransform.TransformFinalBlock(cipherText, 0, cipherText.Length);
	}

	/// <summary>
	/// Example: a 256-byte wrapped key and 32 bytes of ciphertext give 4+256+16+32 = 308 bytes,
	/// starting with 00 00 01 00. The IV must be exactly 16 bytes, since only 16 are copied.
	/// </summary>
	private static byte[] BuildCertificateManagerPayload(byte[] encryptedKey, byte[] iv, byte[] encryptedData)
	{
		byte[] array = new byte[4 + encryptedKey.Length + 16 + encryptedData.Length];
		int num = 0;
		array[num++] = (byte)(encryptedKey.Length >> 24);
		array[num++] = (byte)(encryptedKey.Length >> 16);
		array[num++] = (byte)(encryptedKey.Length >> 8);
		array[num++] = (byte)encryptedKey.Length;
		Buffer.BlockCopy(encryptedKey, 0, array, num, encryptedKey.Length);
		num += encryptedKey.Length;
		Buffer.BlockCopy(iv, 0, array, num, 16);
		num += 16;
		Buffer.BlockCopy(encryptedData, 0, array, num, encryptedData.Length);
		return array;
	}

	/// <summary>
	/// Reads four bytes most significant first and advances off past them, so 00 00 01 00 gives
	/// 256. A first byte of 0x80 or more gives a negative int, which the caller rejects as length
	/// &lt;= 0.
	/// </summary>
	private static int ReadInt32BigEndian(byte[] buf, ref int off)
	{
		if (off + 4 > buf.Length)
		{
			throw new CryptographicException("Buffer truncado ao ler inteiro BE.");
		}
		int num = (buf[off] << 24) | (buf[off + 1] << 16) | (buf[off + 2] << 8) | buf[off + 3];
		off += 4;
		return num;
	}

	private static byte[] DecodeBase64PublicKey(string input)
	{
		return DecodeBase64KeyBlob(input, "pública", "DER em Base64 ou PEM SPKI");
	}

	private static byte[] DecodeBase64PrivateKey(string input)
	{
		return DecodeBase64KeyBlob(input, "privada", "DER em Base64 ou PEM PKCS#8/PKCS#1");
	}

	/// <summary>
	/// Accepts PEM, plain Base64 or base64url. For PEM only the lines between the first BEGIN and
	/// the first END are joined, and anything before BEGIN is dropped. For plain text every
	/// whitespace character is removed.
	/// </summary>
	private static byte[] DecodeBase64KeyBlob(string input, string keyRole, string formatHint)
	{
		if (input == null)
		{
			throw new ArgumentNullException("input");
		}
		string text = input.Trim();
		if (text.Length == 0)
		{
			throw new FormatException("Base64 da chave " + keyRole + " está vazio.");
		}
		if (text.StartsWith("-----BEGIN", StringComparison.Ordinal))
		{
			StringBuilder stringBuilder = new StringBuilder();
			string[] array = text.Split(new char[2] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			bool flag = false;
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i].Trim();
				if (text2.StartsWith("-----BEGIN", StringComparison.Ordinal))
				{
					flag = true;
					continue;
				}
				if (text2.StartsWith("-----END", StringComparison.Ordinal))
				{
					break;
				}
				if (flag)
				{
					stringBuilder.Append(text2);
				}
			}
			text = stringBuilder.ToString();
		}
		else
		{
			StringBuilder stringBuilder2 = new StringBuilder(text.Length);
			for (int j = 0; j < text.Length; j++)
			{
				if (!char.IsWhiteSpace(text[j]))
				{
					stringBuilder2.Append(text[j]);
				}
			}
			text = stringBuilder2.ToString();
		}
		if (text.Length == 0)
		{
			throw new FormatException("Base64 da chave " + keyRole + " está vazio após remover PEM/espaços.");
		}
		// Maps the URL-safe alphabet to the standard one and restores the missing padding from
		// length mod 4. For example, 22 characters leave remainder 2 and get "==". A remainder of
		// 1 cannot come from valid Base64.
		text = text.Replace('-', '+').Replace('_', '/');
		int num = text.Length % 4;
		if (num == 1)
		{
			throw new FormatException("Comprimento inválido para Base64 (verifique se a chave está completa e sem caracteres a mais).");
		}
		if (num == 2)
		{
			text += "==";
		}
		else if (num == 3)
		{
			text += "=";
		}
		try
		{
			return Convert.FromBase64String(text);
		}
		catch (FormatException innerException)
		{
			throw new FormatException("Base64 inválido na chave " + keyRole + " (use " + formatHint + ").", innerException);
		}
	}

	private static byte[] EncryptRsaOaepSha256(RSA rsaPublic, byte[] plaintext)
	{
		return rsaPublic.Encrypt(plaintext, RSAEncryptionPadding.OaepSHA256);
	}

	/// <summary>
	/// Walks the outer SEQUENCE (0x30), skips the AlgorithmIdentifier SEQUENCE without checking its
	/// OID, then reads the BIT STRING (0x03). Its content is an RSAPublicKey SEQUENCE of two
	/// INTEGERs, modulus then exponent.
	/// </summary>
	private static RSAParameters ImportRsaPublicKeyFromSubjectPublicKeyInfo(byte[] spki)
	{
		int off = 0;
		ReadExpectTag(spki, ref off, 48);
		int num = ReadLength(spki, ref off);
		int num2 = off + num;
		ReadExpectTag(spki, ref off, 48);
		int num3 = ReadLength(spki, ref off);
		off += num3;
		ReadExpectTag(spki, ref off, 3);
		int num4 = ReadLength(spki, ref off);
		// The first content byte of a BIT STRING counts its unused trailing bits. Only 0 is
		// accepted, which keeps the nested DER byte-aligned.
		if (spki[off++] != 0)
		{
			throw new CryptographicException("BIT STRING RSA com bits não utilizados não suportado.");
		}
		int num5 = num4 - 1;
		byte[] array = new byte[num5];
		Array.Copy(spki, off, array, 0, num5);
		off += num5;
		int off2 = 0;
		ReadExpectTag(array, ref off2, 48);
		int num6 = ReadLength(array, ref off2);
		int num7 = off2 + num6;
		byte[] modulus = ReadInteger(array, ref off2);
		byte[] exponent = ReadInteger(array, ref off2);
		// The two INTEGERs must fill the inner SEQUENCE exactly. Any extra or missing bytes mean
		// the structure is not an RSAPublicKey.
		if (off2 != num7)
		{
			throw new CryptographicException("RSAPublicKey DER com tamanho inesperado.");
		}
		return new RSAParameters
		{
			Modulus = modulus,
			Exponent = exponent
		};
	}

	private static void ReadExpectTag(byte[] buf, ref int off, byte tag)
	{
		if (off >= buf.Length || buf[off++] != tag)
		{
			throw new CryptographicException("DER inválido: tag esperada 0x" + tag.ToString("X2"));
		}
	}

	/// <summary>
	/// A first byte below 0x80 is the length itself. Otherwise its low 7 bits give how many length
	/// bytes follow, between 1 and 4, so 0x82 0x01 0x0A means 266.
	/// </summary>
	private static int ReadLength(byte[] buf, ref int off)
	{
		if (off >= buf.Length)
		{
			throw new CryptographicException("DER truncado.");
		}
		int num = buf[off++];
		if ((num & 0x80) == 0)
		{
			return num;
		}
		int num2 = num & 0x7F;
		if (num2 == 0 || num2 > 4 || off + num2 > buf.Length)
		{
			throw new CryptographicException("DER comprimento inválido.");
		}
		int num3 = 0;
		for (int i = 0; i < num2; i++)
		{
			num3 = (num3 << 8) | buf[off++];
		}
		return num3;
	}

	/// <summary>
	/// Reads tag 0x02 and its bytes. DER prefixes a 00 byte when the top bit is set, to keep the
	/// value positive, and that byte is dropped because RSAParameters expects unsigned big-endian.
	/// For example, 257 bytes starting 00 C3 become 256.
	/// </summary>
	private static byte[] ReadInteger(byte[] buf, ref int off)
	{
		ReadExpectTag(buf, ref off, 2);
		int num = ReadLength(buf, ref off);
		if (num == 0 || off + num > buf.Length)
		{
			throw new CryptographicException("INTEGER inválido.");
		}
		byte[] array = new byte[num];
		Array.Copy(buf, off, array, 0, num);
		off += num;
		if (num > 1 && array[0] == 0 && (array[1] & 0x80u) != 0)
		{
			byte[] array2 = new byte[num - 1];
			Array.Copy(array, 1, array2, 0, num - 1);
			return array2;
		}
		return array;
	}
}
