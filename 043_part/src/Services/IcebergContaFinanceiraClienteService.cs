namespace Services
{
    /// <summary>
    /// The client's financial-account messages: a message that is not a JSON object came encrypted
    /// by the client, and is decrypted with the project's AES (Criptografia, Base64) under the
    /// client key in TextosIceberg, which the project does not have.
    /// </summary>
    public class IcebergContaFinanceiraClienteService
    {
        public bool IsClientCrypt(string message)
        {
            return !string.IsNullOrEmpty(message) && !message.TrimStart().StartsWith("{");
        }

        public string DecryptMessage(string message)
        {
            return Criptografia.CriptografiaAES.descriptografarAESBase64(message.Trim(), TextosIceberg.ChaveCliente(), false);
        }
    }
}
