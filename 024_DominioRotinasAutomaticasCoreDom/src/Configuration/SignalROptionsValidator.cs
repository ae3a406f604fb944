/*
 * Requires OrchestratorHubUrl to be a non-blank absolute URL. The retry and reconnect numbers pass
 * through without checks.
 */
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class SignalROptionsValidator : IValidateOptions<SignalROptions>
{
    public ValidateOptionsResult Validate(string? name, SignalROptions options)
    {
        if (string.IsNullOrWhiteSpace(options.OrchestratorHubUrl))
        {
            return ValidateOptionsResult.Fail("SignalR OrchestratorHubUrl is required.");
        }

        // The blank check runs first so that empty input gets its own message. A relative value
        // such as /hub fails here.
        if (!Uri.TryCreate(options.OrchestratorHubUrl, UriKind.Absolute, out _))
        {
            return ValidateOptionsResult.Fail("SignalR OrchestratorHubUrl must be a valid URL.");
        }

        return ValidateOptionsResult.Success;
    }
}
