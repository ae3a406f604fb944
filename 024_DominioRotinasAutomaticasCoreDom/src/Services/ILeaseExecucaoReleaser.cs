using Dominio.RotinasAutomaticas.Core.DomainModel.Saga;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Libera o lease da tabela <c>Execucoes</c> associada a uma saga <c>EXEC-*</c>.
/// </summary>
public interface ILeaseExecucaoReleaser
{
    /// <summary>
    /// Releases the Execucoes lease tied to an EXEC-* saga.
    /// </summary>
    Task LiberarAsync(ExecucaoState saga, string motivo);
}
