/*
 * Turns a span-creation command into a stored trace span: the factory builds a model from the
 * command, the repository adds it, and the span it returns is wrapped in a response. Without a
 * repository the factory still runs, but the response carries a default span.
 */
using System.Threading;
using System.Threading.Tasks;

using Dominio.Observability.ApplicationCore.DomainModel.Commands;
using Dominio.Observability.ApplicationCore.DomainModel.Factories;
using Dominio.Observability.ApplicationCore.DomainModel.Repositories;
using Dominio.Observability.ApplicationCore.DomainModel.Responses;
using Dominio.Observability.ApplicationCore.DomainModel.Services;

using OpenTelemetry.Trace;

namespace Dominio.Observability.ApplicationCore.ApplicationServices
{
    public class TracesService : ITracesService
    {
        private readonly ITracesFactory _factory;
        private readonly ITracesRepository _repository;

        /// <summary>
        /// Dependencies are stored as given; CreateSpanAsync tolerates a null repository.
        /// </summary>
        public TracesService(ITracesFactory factory, ITracesRepository repository)
        {
            _factory = factory;
            _repository = repository;
        }

        public async Task<CreateSpanResponse> CreateSpanAsync(CreateSpanCommand value)
        {
            var spanModel = _factory.Create(value);
            if (_repository == null)
            {
                return new CreateSpanResponse
                {
                    Span = default(TelemetrySpan)
                };
            }
            // A default token cannot be cancelled, so the caller cannot stop the add.
            var span = await _repository?.Add(spanModel, default(CancellationToken));
            return new CreateSpanResponse
            {
                Span = span
            };
        }
    }
}
