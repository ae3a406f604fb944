/*
 * Parses a traceparent header string into its four hex fields, returned either as a tuple or as a
 * TraceParentInfoModel. ToTraceParentInfo only wraps ParseTraceparent, so both share the same
 * validation and the same exceptions.
 */
using System;
using System.Text.RegularExpressions;
using Dominio.Observability.ApplicationCore.DomainModel.Models;


namespace Dominio.Observability.ApplicationCore.DomainModel.Extensions
{
    public static class TraceParentExtensions
    {
        /// <summary>
        /// Requires exactly 2, 32, 16 and 2 hex digits joined by dashes, anchored at both ends.
        /// IgnoreCase lets upper-case digits through unchanged.
        /// </summary>
        private static readonly Regex TraceparentPattern = new Regex(
            @"^(?<version>[0-9a-f]{2})-(?<traceId>[0-9a-f]{32})-(?<spanId>[0-9a-f]{16})-(?<traceFlags>[0-9a-f]{2})$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static (string Version, string TraceId, string SpanId, string TraceFlags) ParseTraceparent(this string traceparent)
        {
            // Empty input also throws ArgumentNullException, not only null.
            if (string.IsNullOrEmpty(traceparent))
            {
                throw new ArgumentNullException(nameof(traceparent));
            }

            var match = TraceparentPattern.Match(traceparent);
            if (!match.Success)
            {
                throw new ArgumentException("Invalid traceparent format", nameof(traceparent));
            }

            // Each group is returned as it was matched, so letter case is preserved.
            return (
                match.Groups["version"].Value,
                match.Groups["traceId"].Value,
                match.Groups["spanId"].Value,
                match.Groups["traceFlags"].Value
            );
        }

        public static TraceParentInfoModel ToTraceParentInfo(this string traceparent)
        {
            var (version, traceId, spanId, traceFlags) = ParseTraceparent(traceparent);
            return new TraceParentInfoModel
            {
                Version = version,
                TraceId = traceId,
                SpanId = spanId,
                TraceFlags = traceFlags
            };
        }
    }
}
