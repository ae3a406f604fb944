/*
 * Groups the spans of one trace under a single "spans" JSON array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dominio.Observability.ApplicationCore.DomainModel.Models
{
    public class TraceModel
    {
        [JsonProperty("spans")]
        public IEnumerable<SpanModel> Spans { get; set; }
    }
}
