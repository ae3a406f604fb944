/*
 * Contract that asynchronously turns a CreateSpanCommand into a CreateSpanResponse. Unlike the
 * repository, it takes no cancellation token.
 */
using System.Threading.Tasks;
using Dominio.Observability.ApplicationCore.DomainModel.Commands;
using Dominio.Observability.ApplicationCore.DomainModel.Responses;

namespace Dominio.Observability.ApplicationCore.DomainModel.Services
{
    public interface ITracesService
    {
        Task<CreateSpanResponse> CreateSpanAsync(CreateSpanCommand value);
    }
}
