/*
 * Holds the parsed traceparent fields. ToString rebuilds the dashed header form from them.
 */
namespace Dominio.Observability.ApplicationCore.DomainModel.Models
{
    public class TraceParentInfoModel
    {
        public string Version { get; set; }
        public string TraceId { get; set; }
        public string SpanId { get; set; }
        public string TraceFlags { get; set; }
        /// <summary>
        /// Only the exact string "01" counts as sampled.
        /// </summary>
        public bool IsSampled => TraceFlags == "01";
        public override string ToString() => $"{Version}-{TraceId}-{SpanId}-{TraceFlags}";
    }
}
