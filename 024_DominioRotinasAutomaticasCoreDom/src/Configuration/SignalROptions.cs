/*
 * Settings for the SignalR hub connection: a required hub URL plus retry and reconnect timings in
 * seconds, which the validator leaves unchecked.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class SignalROptions
{
    public required string OrchestratorHubUrl { get; set; }
    public int SendRetryMaxAttempts { get; set; } = 10;
    public int SendRetryBaseDelaySeconds { get; set; } = 3;
    public int SendRetryMaxDelaySeconds { get; set; } = 30;
    public int SendRetryConnectionPollSeconds { get; set; } = 2;
    public int ReconnectMaxDelaySeconds { get; set; } = 30;
}
