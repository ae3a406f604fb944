/*
 * Records a span described by a SpanModel through an OpenTelemetry Tracer, synchronously, and
 * returns it in an already completed task. When the model carries a trace id or parent id, a
 * parent context is built from them, with the current span as fallback. Status, attributes and
 * events are copied onto the span before it is ended at the model's end time.
 */
using Dominio.Observability.ApplicationCore.DomainModel.Models;
using Dominio.Observability.ApplicationCore.DomainModel.Repositories;
using OpenTelemetry.Trace;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Dominio.Observability.Infrastructure.Repositories
{
    /// <summary>
    /// Repository to save spans trace
    /// </summary>
    public class TracesRepository : ITracesRepository
    {
        private readonly Tracer _tracer;

        public TracesRepository(Tracer tracer)
        {
            _tracer = tracer;
        }

        public Task<TelemetrySpan> Add(SpanModel value, CancellationToken cancellationToken)
        {
            // A missing tracer or model yields a completed task holding null instead of an
            // exception.
            if (_tracer == null || value == null)
            {
                return Task.FromResult<TelemetrySpan>(null);
            }

            SpanContext spanContext = default;
            if (!string.IsNullOrEmpty(value.TraceId) || !string.IsNullOrEmpty(value.ParentId))
            {
                // CreateFromString expects 32 hex characters; without a trace id, the current
                // span's trace is reused when valid, otherwise a random one starts.
                ActivityTraceId traceId = !string.IsNullOrEmpty(value.TraceId)
                    ? ActivityTraceId.CreateFromString(value.TraceId.AsSpan())
                    : Tracer.CurrentSpan.Context.IsValid ? Tracer.CurrentSpan.Context.TraceId : ActivityTraceId.CreateRandom();
                // Parent id expects 16 hex characters; without one, the current span's id becomes
                // the parent.
                ActivitySpanId parentId = !string.IsNullOrEmpty(value.ParentId) 
                    ? ActivitySpanId.CreateFromString(value.ParentId.AsSpan()) 
                    : Tracer.CurrentSpan.Context.SpanId;
                // The Recorded flag marks the built parent context as sampled.
                spanContext = new SpanContext(traceId, parentId, ActivityTraceFlags.Recorded);
            }

            using var span = _tracer.StartActiveSpan(value.Name, SpanKind.Consumer, spanContext, startTime: Convert.ToDateTime(value.StartTime));
            {
                switch (value.StatusCode)
                {
                    case StatusCode.Unset:
                        span.SetStatus(Status.Unset);
                        break;
                    case StatusCode.Ok:
                        span.SetStatus(Status.Ok);
                        break;
                    // Only Error keeps StatusMessage; any other code leaves the status untouched.
                    case StatusCode.Error:
                        span.SetStatus(Status.Error.WithDescription(value.StatusMessage));
                        break;
                }

                if (value.Attributes != null)
                {
                    foreach (var ddata in value.Attributes)
                    {
                        // Interpolation turns every value into text, so a null value becomes an
                        // empty string.
                        span.SetAttribute(ddata.Key, $"{ddata.Value}");
                    }
                }

                if (value.Events != null)
                {
                    foreach (var evt in value.Events)
                    {
                        // Only each event's name and timestamp are copied.
                        span.AddEvent(evt.Name, Convert.ToDateTime(evt.Timestamp));
                    }
                }

                // Ending at the model's EndTime makes the duration reflect the reported times, not
                // processing time.
                span.End(Convert.ToDateTime(value.EndTime));
            }
            // The returned span has already been ended and disposed.
            return Task.FromResult<TelemetrySpan>(span);
        }
    }
}
