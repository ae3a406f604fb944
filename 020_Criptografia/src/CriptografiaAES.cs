using System;
using System.Security.Cryptography;
using System.Text;

namespace Criptografia
{
    /// <summary>
    /// AES-256-CBC (PKCS7) de textos em Base64. A chave AES é o SHA-256 da chave informada (UTF-8).
    /// Com abVetorAleatorio = false o vetor é o MD5 da chave, e o mesmo texto gera sempre o mesmo
    /// Base64 (senhas comparadas já criptografadas); com true o vetor é aleatório e vai nos 16
    /// primeiros bytes do resultado.
    /// </summary>
    public static class CriptografiaAES
    {
        public static string criptografarAESBase64(string asTexto, string asChave, bool abVetorAleatorio)
        {
            using (Aes aes = criarAes(asChave))
            {
                if (abVetorAleatorio)
                    aes.GenerateIV();

                byte[] texto = Encoding.UTF8.GetBytes(asTexto ?? "");
                byte[] cifrado;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    cifrado = encryptor.TransformFinalBlock(texto, 0, texto.Length);

                if (!abVetorAleatorio)
                    return Convert.ToBase64String(cifrado);

                byte[] retorno = new byte[16 + cifrado.Length];
                Buffer.BlockCopy(aes.IV, 0, retorno, 0, 16);
                Buffer.BlockCopy(cifrado, 0, retorno, 16, cifrado.Length);
                return Convert.ToBase64String(retorno);
            }
        }

        public static string descriptografarAESBase64(string asTextoBase64, string asChave, bool abVetorAleatorio)
        {
            byte[] dados = Convert.FromBase64String(asTextoBase64);
            int inicio = 0;

            using (Aes aes = criarAes(asChave))
            {
                if (abVetorAleatorio)
                {
                    if (dados.Length < 32)
                        throw new CryptographicException("Texto criptografado inválido.");

                    byte[] iv = new byte[16];
                    Buffer.BlockCopy(dados, 0, iv, 0, 16);
                    aes.IV = iv;
                    inicio = 16;
                }

                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(dados, inicio, dados.Length - inicio));
            }
        }

        private static Aes criarAes(string asChave)
        {
            byte[] chave = Encoding.UTF8.GetBytes(asChave ?? "");
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(chave);
            using (MD5 md5 = MD5.Create())
                aes.IV = md5.ComputeHash(chave);

            return aes;
        }
    }
}
