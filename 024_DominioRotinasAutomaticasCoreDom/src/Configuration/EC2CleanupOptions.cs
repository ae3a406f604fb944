namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

/// <summary>
/// Cleanup thresholds; the validator requires every value to be positive, WarmPoolIdleMinutes to be
/// at least OrphanGracePeriodMinutes (30 ≥ 5), and ColdStartThresholdMinutes to be at least
/// IdleThresholdMinutes (45 ≥ 20).
/// </summary>
public class EC2CleanupOptions
{
    public int PollingIntervalSeconds { get; set; } = 600;
    public int IdleThresholdMinutes { get; set; } = 20;
    public int OrphanGracePeriodMinutes { get; set; } = 5;
    public int WarmPoolIdleMinutes { get; set; } = 30;
    public int ColdStartThresholdMinutes { get; set; } = 45;
    public int MaxReprocessamentos { get; set; } = 5;
    public int DisconnectGracePeriodMinutes { get; set; } = 10;

    /// <summary>
    /// Período de graça (minutos) aplicado a instâncias desconectadas imediatamente
    /// após um deploy do executor.
    /// </summary>
    public int PostDeployReconnectGracePeriodMinutes { get; set; } = 20;
}
