/*
 * Record carrying only an ExecucaoId, compared by value.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;

public record ProvisionarInstanciaExecucao
{
    public Guid ExecucaoId { get; init; }
}
