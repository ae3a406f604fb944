/*
 * Wraps the TelemetrySpan produced for a create request under the JSON key "span".
 */
using System;
using Newtonsoft.Json;
using OpenTelemetry.Trace;

namespace Dominio.Observability.ApplicationCore.DomainModel.Responses
{
    public struct CreateSpanResponse
    {
        [JsonProperty("span")]
        public TelemetrySpan Span { get; set; }
    }
}
