/*
 * Maps a CreateSpanCommand onto a new SpanModel. String fields are copied through, Metadata
 * becomes the attribute dictionary, the status name becomes an enum, and a creation time is
 * stamped last. Context and Events stay null.
 */
using System;
using System.Collections.Generic;
using Dominio.Observability.ApplicationCore.DomainModel.Commands;
using Dominio.Observability.ApplicationCore.DomainModel.Models;
using Newtonsoft.Json;

namespace Dominio.Observability.ApplicationCore.DomainModel.Factories
{
    public class TracesFactory : ITracesFactory
    {
        public SpanModel Create(CreateSpanCommand command)
        {
            // Enum.Parse throws on a null, unknown or wrongly cased status name, for example
            // "error" instead of "Error".
            var model = new SpanModel {
                TraceId = command.TraceId,
                ParentId = command.ParentId,
                Name = command.Name,
                Attributes = !string.IsNullOrEmpty(command.Metadata)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(command.Metadata) :
                    new Dictionary<string, object>(),
                StartTime = command.StartTime,
                EndTime = command.EndTime,
                StatusCode = (OpenTelemetry.Trace.StatusCode)Enum.Parse(typeof(OpenTelemetry.Trace.StatusCode), command.StatusCode),
                StatusMessage = command.StatusMessage
            };
            // The value is Unix epoch milliseconds, stored as text. Dictionary.Add throws if
            // Metadata already contained this key.
            model.Attributes.Add("fintech.event.timestamp",$"{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}");
            return model;
        }
    }
}
