/*
 * Contract that accepts a SpanModel and asynchronously yields an OpenTelemetry TelemetrySpan,
 * taking a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Dominio.Observability.ApplicationCore.DomainModel.Models;
using OpenTelemetry.Trace;

namespace Dominio.Observability.ApplicationCore.DomainModel.Repositories
{
    public interface ITracesRepository
    {
        Task<TelemetrySpan> Add(SpanModel value, CancellationToken cancellationToken);
    }
}
