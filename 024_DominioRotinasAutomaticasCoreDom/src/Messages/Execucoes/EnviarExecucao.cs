/*
 * Record pairing an ExecucaoId with a ClusterId, empty by default, and a DataEnvio.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;

public record EnviarExecucao
{
    public Guid ExecucaoId { get; init; }
    public string ClusterId { get; init; } = "";
    public DateTime DataEnvio { get; init; }
}
