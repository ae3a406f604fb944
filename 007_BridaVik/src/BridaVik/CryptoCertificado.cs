using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace BridaVik
{
    /// <summary>
    /// Obtém a chave privada do certificado para a assinatura.
    /// </summary>
    class CryptoCertificado
    {
        /// <summary>
        /// A1 (arquivo, carregado como exportável): a chave é copiada para um
        /// RSACryptoServiceProvider próprio, cujo provedor padrão (RSA/AES) assina com SHA-256; o
        /// chamador a libera com Clear.
        /// </summary>
        public RSACryptoServiceProvider GetPrivateKeyA1(X509Certificate2 acertificado)
        {
            RSACryptoServiceProvider chave = new RSACryptoServiceProvider();
            chave.ImportParameters(acertificado.GetRSAPrivateKey().ExportParameters(true));
            return chave;
        }

        /// <summary>
        /// A3 (token ou cartão): a chave não sai do dispositivo, então é usada a chave do próprio
        /// certificado (o provedor pede o PIN ao assinar).
        /// </summary>
        public AsymmetricAlgorithm GetPrivateKeyA3(X509Certificate2 acertificado)
        {
            return acertificado.PrivateKey;
        }
    }
}
