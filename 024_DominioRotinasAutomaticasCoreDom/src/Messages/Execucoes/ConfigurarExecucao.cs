/*
 * Message record whose only content is an execution identifier, set at initialization.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;

public record ConfigurarExecucao
{
    public Guid ExecucaoId { get; init; }
}
