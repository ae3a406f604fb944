/*
 * Groups the settings for launching and tracking EC2 instances: naming prefix, image id, network
 * placement, polling and retry timing, an optional available-farms endpoint, and a nested Cleanup
 * section. EC2OptionsValidator checks these values, and every default shown here passes it.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Enums;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class EC2Options
{
    public string? Region { get; set; }
    public string? ServiceURL { get; set; }
    public string FarmPrefix { get; set; } = "farm";
    public string AmiId { get; set; } = string.Empty;
    /// <summary>
    /// The validator requires this URL and AvailableFarmsAuthorizationKey to be set together or
    /// both left blank, and the URL must be absolute.
    /// </summary>
    public string? AvailableFarmsUrl { get; set; }
    public string? AvailableFarmsAuthorizationKey { get; set; }
    public int WaitForActiveTimeoutSeconds { get; set; } = 300;
    public int PollIntervalSeconds { get; set; } = 5;
    public int MaxConsistencyRetryAttempts { get; set; } = 6;
    public int InitialConsistencyRetryDelayMs { get; set; } = 500;
    /// <summary>
    /// The validator requires this to be at least InitialConsistencyRetryDelayMs. The defaults, 500
    /// and 5000, meet that.
    /// </summary>
    public int MaxConsistencyRetryDelayMs { get; set; } = 5000;

    public int StabilizationSeconds { get; set; } = 60;

    public int MaxSagasPorCluster { get; set; } = 20;

    public int AvailableFarmsTimeoutSeconds { get; set; } = 10;

    public string? SubnetId { get; set; }
    public string? KeyName { get; set; }
    public List<string> SecurityGroupIds { get; set; } = new();
    public string? LaunchTemplateId { get; set; }
    public ENetworkMode NetworkMode { get; set; } = ENetworkMode.NetworkInterface;

    /// <summary>
    /// Opções do job recorrente de limpeza (cleanup) que termina instâncias EC2
    /// sem Agendamento associado ou ociosas sem rotina em execução.
    /// </summary>
    public EC2CleanupOptions Cleanup { get; set; } = new();
}
