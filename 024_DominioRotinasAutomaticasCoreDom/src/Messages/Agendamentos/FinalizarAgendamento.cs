/*
 * Record with an AgendamentoId, DataFim and two optional strings, MensagemErro and S3BackupPath.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Agendamentos;

public record FinalizarAgendamento
{
    public Guid AgendamentoId { get; init; }
    /// <summary>
    /// Starts true, so a sender must set it to false explicitly.
    /// </summary>
    public bool Sucesso { get; init; } = true;
    public DateTime DataFim { get; init; }
    public string? MensagemErro { get; init; }
    public string? S3BackupPath { get; init; }
}
