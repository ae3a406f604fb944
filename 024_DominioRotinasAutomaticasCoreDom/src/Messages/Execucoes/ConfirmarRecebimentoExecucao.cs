/*
 * Message record carrying one execution identifier, fixed once the record is initialized.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;

public record ConfirmarRecebimentoExecucao
{
    public Guid ExecucaoId { get; init; }
}
