/*
 * Deserialization target that pairs a protocol identifier with an RSA public key, each read as
 * plain text from its JSON property.
 */
using Newtonsoft.Json;

namespace WatchdogMonitorServicoDominioHost
{
    internal sealed class VersionIssuePublicKeyResponse
    {
        #region Properties

        [JsonProperty("protocolo")]
        public string Protocolo { get; set; }

        #endregion

        #region Properties

        [JsonProperty("publicKeyRsa")]
        public string PublicKeyRsa { get; set; }

        #endregion
    }
}
