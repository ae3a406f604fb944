/*
 * Class, not record, pairing an ExecucaoId with a settable Execucao and an optional LeaseId.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;

public class ProcessarExecucao
{
    public Guid ExecucaoId { get; init; }
    /// <summary>
    /// Starts as a new, non-null Execucao.
    /// </summary>
    public Execucao Execucao { get; set; } = new();
    public Guid? LeaseId { get; init; }
}
