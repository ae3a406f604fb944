/*
 * Encrypts and decrypts strings with AES, using a key derived from a password string and a fixed
 * IV, with Base64 as the text form of the ciphertext. Encrypt and Decrypt share the same key and
 * IV helpers, so text encrypted under one password reads back only under that same password.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace App.Settings
{
    public class AesCryptoProvider
    {
        /// <summary>
        /// Builds a new array on every call with the same 16 bytes, so encryption and decryption
        /// get matching IVs.
        /// </summary>
        private Byte[] GetAesIV()
        {
            // 임의 값
            return new Byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x10, 0x11
                , 0x12, 0x13, 0x14, 0x15, 0x16 };
        }

        /// <summary>
        /// PasswordDeriveBytes with an empty salt, SHA384 and 1000 iterations is deterministic, so
        /// a given password always maps to the same 16-byte, 128-bit key.
        /// </summary>
        private Byte[] GetAesKey(String password)
        {
            byte[] salt = new byte[0];
            int iterations = 1000;
            // 32바이트 256 비트, 16바이트 128비트, 24바이트 192비트
            int outputBytes = 16;
            HashAlgorithmName hashAlgorithm = HashAlgorithmName.SHA384;


            using (PasswordDeriveBytes pwGen = new PasswordDeriveBytes(password, salt, hashAlgorithm.Name, iterations))
            {
                return pwGen.GetBytes(outputBytes);
            }
        }

        /// <summary>
        /// AES 128 비트로 문자열을 암호화합니다.
        /// 텍스트 =&gt; 바이트 =&gt; Base64
        /// </summary>
        public String Encrypt(String key, String plainText)
        {
            Byte[] ivBytes = GetAesIV();

            Byte[] encryptedBytes;
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = GetAesKey(key);
                aesAlg.IV = ivBytes;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer flushes the text and closes the CryptoStream, which
                        // writes the final padded block. That is why ToArray runs only after this
                        // block ends.
                        using (System.IO.StreamWriter swEncrypt = new System.IO.StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        encryptedBytes = msEncrypt.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// AES 128 비트로 암호화된 데이타를 복호화 합니다.
        /// Base64 =&gt; 바이트 =&gt; 텍스트
        /// </summary>
        public String Decrypt(String key, String encryptedText)
        {

            // Input that is not Base64 throws FormatException here. A wrong key usually fails
            // later with a CryptographicException on padding while reading.
            Byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
            Byte[] keyBytes = GetAesKey(key);
            Byte[] iv = GetAesIV(); ;

            String plainText = null;
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = keyBytes;
                aesAlg.IV = iv;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (System.IO.MemoryStream msDecrypt = new System.IO.MemoryStream(encryptedBytes))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // StreamReader's default UTF-8 decoding matches the default encoding of
                        // the StreamWriter in Encrypt.
                        using (System.IO.StreamReader srDecrypt = new System.IO.StreamReader(csDecrypt))
                        {
                            plainText = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plainText;
        }
    }
}
