/*
 * Record with an ExecucaoId, DataFim and optional MensagemErro and S3BackupPath strings.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;

public record FinalizarExecucao
{
    public Guid ExecucaoId { get; init; }
    /// <summary>
    /// Starts true unless a sender sets it to false.
    /// </summary>
    public bool Sucesso { get; init; } = true;
    public DateTime DataFim { get; init; }
    public string? MensagemErro { get; init; }
    public string? S3BackupPath { get; init; }
}
