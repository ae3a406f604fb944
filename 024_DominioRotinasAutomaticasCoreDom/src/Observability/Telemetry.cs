/*
 * Owns the program's ActivitySource and small helpers around it. Every helper accepts a null
 * activity and then does nothing, because StartActivity returns null when no listener samples the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Observability;

public static class Telemetry
{
    public const string ActivitySourceName = "Dominio.RotinasAutomaticas";
    public static readonly ActivitySource ActivitySource = new(ActivitySourceName);

    public const string CorrelationIdTagName = "rotinas.correlation_id";

    /// <summary>
    /// Returns the current activity's Id, or null when no activity is current. StartLinkedActivity
    /// parses this string back into a link.
    /// </summary>
    public static string? CaptureRootTraceParent()
        => Activity.Current?.Id;

    public static Activity? StartLinkedActivity(
        string name,
        Guid correlationId,
        string? linkedTraceParent,
        ActivityKind kind = ActivityKind.Internal)
    {
        List<ActivityLink>? links = null;
        if (!string.IsNullOrEmpty(linkedTraceParent) &&
            ActivityContext.TryParse(linkedTraceParent, traceState: null, isRemote: true, out var remoteContext))
        {
            links = [new ActivityLink(remoteContext)];
        }

        // The ambient activity is cleared so this starts a new root trace; the stored root trace is
        // attached only as a link, so long-running sagas do not form one huge trace.
        var previous = Activity.Current;
        Activity.Current = null;
        var activity = ActivitySource.StartActivity(name, kind, parentContext: default, links: links);
        // When no listener is present, the cleared ambient activity is restored so the caller
        // keeps its context. On success, the new activity becomes Activity.Current.
        if (activity is null) Activity.Current = previous;
        SetCorrelationId(activity, correlationId);
        return activity;
    }

    public static void SetCorrelationId(Activity? activity, Guid correlationId)
    {
        if (activity is null) return;
        var value = correlationId.ToString();
        activity.SetTag(CorrelationIdTagName, value);
        // Unlike the tag, baggage flows to child activities, and the propagator writes it into
        // outgoing headers.
        activity.SetBaggage(CorrelationIdTagName, value);
    }

    public static void RecordException(Activity? activity, Exception exception)
    {
        if (activity is null) return;
        activity.SetStatus(ActivityStatusCode.Error, exception.Message);
        activity.SetTag("exception.type", exception.GetType().FullName);
        activity.SetTag("exception.message", exception.Message);
        activity.SetTag("exception.stacktrace", exception.StackTrace);
    }
}
