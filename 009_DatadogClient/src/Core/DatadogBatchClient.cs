/*
 * Collects logs, timer metrics, metrics and events in memory and hands them to the injected
 * IDatadogClient only when the object is disposed. The Track methods just append to per-kind
 * lists, so nothing is sent while tracking. Dispose sends each non-empty list in a fixed order:
 * timer metrics, then metrics, then logs, then events. It blocks until all sends finish and then
 * empties the lists.
 */
using Datadog.Client.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Datadog.Client.Core
{
    public class DatadogBatchClient : IDisposable
    {
        private readonly IDatadogClient _datadogClient;

        private List<DatadogTimerMetric> _timerMetrics;
        private List<DatadogMetric> _metrics;
        private List<DatadogLog> _logs;
        private List<DatadogEvent> _events;

        public DatadogBatchClient(IDatadogClient datadogClient)
        {
            _datadogClient = datadogClient ?? throw new ArgumentNullException(nameof(datadogClient));

            _timerMetrics = new List<DatadogTimerMetric>();
            _metrics = new List<DatadogMetric>();
            _logs = new List<DatadogLog>();
            _events = new List<DatadogEvent>();
        }

        public void TrackLog(DatadogLog log)
        {
            _logs.Add(log);
        }

        public void TrackTimerMetric(DatadogTimerMetric metric)
        {
            _timerMetrics.Add(metric);
        }

        public void TrackMetric(DatadogMetric metric)
        {
            _metrics.Add(metric);
        }

        public void TrackEvent(DatadogEvent @event)
        {
            _events.Add(@event);
        }

        /// <summary>
        /// Awaits the sends one after another. A kind with no items is skipped, so no call is made
        /// for it, and if one send throws, the kinds after it are not sent.
        /// </summary>
        private async Task SendTimerMetric()
        {
            if (_timerMetrics.Any())
            {
                await _datadogClient.TrackTimerMetric(_timerMetrics);
            }

            if (_metrics.Any())
            {
                await _datadogClient.TrackMetrics(_metrics);
            }

            if (_logs.Any())
            {
                await _datadogClient.TrackLog(_logs);
            }

            if (_events.Any())
            {
                await _datadogClient.TrackEvent(_events);
            }
        }

        #region IDisposable Support
        public void Dispose()
        {
            // Dispose is synchronous, so it waits here for every send; an exception from a send
            // leaves Dispose before the lists below are cleared.
            SendTimerMetric().ConfigureAwait(false).GetAwaiter().GetResult();

            _timerMetrics.Clear();
            _metrics.Clear();
            _logs.Clear();
            _events.Clear();

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
