/*
 * Declares the sending operations DatadogBatchClient relies on: single and list forms for events,
 * logs and metrics, and a list form for timer metrics.
 */
using Datadog.Client.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Datadog.Client.Core
{
    public interface IDatadogClient
    {
        Task TrackEvent(DatadogEvent @event);
        Task TrackEvent(List<DatadogEvent> events);
        Task TrackLog(DatadogLog log);
        Task TrackLog(List<DatadogLog> logs);
        Task TrackTimerMetric(List<DatadogTimerMetric> metrics);
        Task TrackMetric(DatadogMetric metric);
        Task TrackMetrics(List<DatadogMetric> metrics);
    }
}
