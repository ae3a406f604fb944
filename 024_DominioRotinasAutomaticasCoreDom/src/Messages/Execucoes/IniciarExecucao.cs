/*
 * Record pairing an ExecucaoId with a DataInicio timestamp.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;

public record IniciarExecucao
{
    public Guid ExecucaoId { get; init; }
    public DateTime DataInicio { get; init; }
}
