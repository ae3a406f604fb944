/*
 * Contract for building a SpanModel from a CreateSpanCommand. TracesFactory is the implementation
 * shown.
 */
using Dominio.Observability.ApplicationCore.DomainModel.Commands;
using Dominio.Observability.ApplicationCore.DomainModel.Models;

namespace Dominio.Observability.ApplicationCore.DomainModel.Factories
{
    public interface ITracesFactory
    {
        SpanModel Create(CreateSpanCommand command);
    }
}
