namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Tells waiting code that a Runner reconnected, keyed by kind and cluster.
/// </summary>
public interface IRunnerReconnectNotifier
{
    /// <summary>Sinaliza que o Runner reconectou e a lista AWS pode refletir o estado real do cluster.</summary>
    void NotifyReconnected(RunnerReconnectKind kind, string clusterId);
}

public enum RunnerReconnectKind
{
    Agendamento,
    Execucao,
}
