/*
 * Holds this assembly's single ActivitySource and a helper that marks an activity as failed, with
 * the exception's type, message and stack trace.
 */
using System.Diagnostics;

namespace Dominio.RotinasAutomaticas.Client.PbInterop;

internal static class PbInteropTelemetry
{
    public const string ActivitySourceName = "Dominio.RotinasAutomaticas.Client.PbInterop";

    public static readonly ActivitySource ActivitySource = new(ActivitySourceName);

    public static void RecordException(Activity? activity, Exception exception)
    {
        // A null activity means nothing listens to the source, so there is nothing to mark.
        if (activity is null)
        {
            return;
        }

        activity.SetStatus(ActivityStatusCode.Error, exception.Message);
        activity.SetTag("exception.type", exception.GetType().FullName);
        activity.SetTag("exception.message", exception.Message);
        activity.SetTag("exception.stacktrace", exception.StackTrace);
    }
}
