namespace Seguranca
{
    /// <summary>
    /// Deciphers a text stored ciphered (ProcessadorAtendimento's certificate passwords): the AES
    /// of the Criptografia library (CriptografiaAES.descriptografarAESBase64: Base64 text, key, and
    /// whether the IV is random), under the name this caller uses.
    /// </summary>
    public static class Cifra
    {
        public static string Decifrar(string textoBase64, string chave, bool vetorAleatorio)
        {
            return Criptografia.CriptografiaAES.descriptografarAESBase64(textoBase64, chave, vetorAleatorio);
        }
    }
}
