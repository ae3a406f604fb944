namespace Dominio.RotinasAutomaticas.Core.DomainModel.Enums;

/// <summary>
/// Estados possíveis de uma instância EC2, modelados com o código numérico
/// retornado pela API EC2 (State.Code).
/// </summary>
public enum EInstanceStatus
{
    /// <summary>
    /// Values match the EC2 State.Code numbers, so they can be cast directly from the API code; do
    /// not renumber them.
    /// </summary>
    Pending = 0,
    Running = 16,
    ShuttingDown = 32,
    Terminated = 48,
    Stopping = 64,
    Stopped = 80
}
