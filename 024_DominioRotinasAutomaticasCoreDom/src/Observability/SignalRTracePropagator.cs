/*
 * Carries trace context through a string-to-string header dictionary. Inject writes an activity's
 * context through the process-wide DistributedContextPropagator, and Extract reads it back as a
 * remote ActivityContext.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Observability;

public static class SignalRTracePropagator
{
    /// <summary>
    /// AsyncLocal scopes the value to the current async flow, so a value set inside a child task
    /// does not flow back to its caller.
    /// </summary>
    private static readonly AsyncLocal<ActivityContext?> _incoming = new();

    public static ActivityContext? CurrentIncoming
    {
        get => _incoming.Value;
        set => _incoming.Value = value;
    }

    public static void Inject(Activity? activity, IDictionary<string, string>? headers)
    {
        if (activity is null || headers is null) return;

        DistributedContextPropagator.Current.Inject(
            activity,
            headers,
            (carrier, key, value) => ((IDictionary<string, string>)carrier!)[key] = value!);
    }

    public static ActivityContext? Extract(IDictionary<string, string>? headers)
    {
        if (headers is null || headers.Count == 0) return null;

        DistributedContextPropagator.Current.ExtractTraceIdAndState(headers, 
            delegate(object? carrier, string fieldName, out string? fieldValue, out IEnumerable<string>? fieldValues)
        {
            fieldValues = null;
            ((IDictionary<string, string>)carrier!).TryGetValue(fieldName, out fieldValue);
        }, out string? traceId, out string? traceState);

        // Missing headers, an absent trace id, or an id that cannot be parsed all give null rather
        // than an error.
        if (string.IsNullOrEmpty(traceId)) return null;
        if (!ActivityContext.TryParse(traceId, traceState, isRemote: true, out var ctx)) return null;

        return ctx;
    }
}
