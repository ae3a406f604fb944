/*
 * Legal representative data with a protocol string added, for JSON serialization.
 */
using Newtonsoft.Json;

namespace WatchdogMonitorServicoDominioHost
{
    internal sealed class LegalRepresentativeProtocolRecord : LegalRepresentativeIssueRecord
    {
        [JsonProperty("protocolo", Order = -1)]
        public string Protocolo { get; set; }
    }
}
