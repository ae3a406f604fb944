/*
 * Validates EC2Options and its nested Cleanup section with checks in a fixed order, returning only
 * the first failure, so a configuration with several problems reports just the earliest. Required
 * strings must be non-blank, and most timing values must be strictly positive. Two pairs must keep
 * an ordering. The available-farms URL and key are checked last, as a pair.
 */
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class EC2OptionsValidator : IValidateOptions<EC2Options>
{
    public ValidateOptionsResult Validate(string? name, EC2Options options)
    {
        if (string.IsNullOrWhiteSpace(options.FarmPrefix))
        {
            return ValidateOptionsResult.Fail("EC2 FarmPrefix is required.");
        }

        if (string.IsNullOrWhiteSpace(options.AmiId))
        {
            return ValidateOptionsResult.Fail("EC2 AmiId is required.");
        }

        if (options.WaitForActiveTimeoutSeconds <= 0)
        {
            return ValidateOptionsResult.Fail("EC2 WaitForActiveTimeoutSeconds must be greater than 0.");
        }

        if (options.PollIntervalSeconds <= 0)
        {
            return ValidateOptionsResult.Fail("EC2 PollIntervalSeconds must be greater than 0.");
        }

        // Zero passes for this count only. Every other numeric setting checked here must end up at
        // least 1, either directly or through an ordering check.
        if (options.MaxConsistencyRetryAttempts < 0)
        {
            return ValidateOptionsResult.Fail("EC2 MaxConsistencyRetryAttempts must be greater than or equal to 0.");
        }

        if (options.InitialConsistencyRetryDelayMs <= 0)
        {
            return ValidateOptionsResult.Fail("EC2 InitialConsistencyRetryDelayMs must be greater than 0.");
        }

        // This runs after the initial delay is known to be positive, so the maximum is positive
        // too. The defaults, 500 and 5000, pass; 500 and 400 fail.
        if (options.MaxConsistencyRetryDelayMs < options.InitialConsistencyRetryDelayMs)
        {
            return ValidateOptionsResult.Fail(
                "EC2 MaxConsistencyRetryDelayMs must be greater than or equal to InitialConsistencyRetryDelayMs.");
        }

        if (options.StabilizationSeconds <= 0)
        {
            return ValidateOptionsResult.Fail("EC2 StabilizationSeconds must be greater than 0.");
        }

        if (options.MaxSagasPorCluster <= 0)
        {
            return ValidateOptionsResult.Fail("EC2 MaxSagasPorCluster must be greater than 0.");
        }

        if (options.AvailableFarmsTimeoutSeconds <= 0)
        {
            return ValidateOptionsResult.Fail("EC2 AvailableFarmsTimeoutSeconds must be greater than 0.");
        }

        // Code or configuration can assign null over the default instance. Without this check, the
        // Cleanup reads below would throw a NullReferenceException.
        if (options.Cleanup == null)
        {
            return ValidateOptionsResult.Fail("EC2 Cleanup section is required.");
        }

        if (options.Cleanup.PollingIntervalSeconds <= 0)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.PollingIntervalSeconds must be greater than 0.");
        }

        if (options.Cleanup.IdleThresholdMinutes <= 0)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.IdleThresholdMinutes must be greater than 0.");
        }

        if (options.Cleanup.OrphanGracePeriodMinutes <= 0)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.OrphanGracePeriodMinutes must be greater than 0.");
        }

        // WarmPoolIdleMinutes has no positivity check of its own. It gets one from this
        // comparison, because OrphanGracePeriodMinutes was already checked. The defaults, 30
        // against 5, pass; 4 against 5 fails.
        if (options.Cleanup.WarmPoolIdleMinutes < options.Cleanup.OrphanGracePeriodMinutes)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.WarmPoolIdleMinutes must be greater than or equal to OrphanGracePeriodMinutes.");
        }

        // In the same way, ColdStartThresholdMinutes becomes positive by being at least
        // IdleThresholdMinutes. The defaults, 45 against 20, pass.
        if (options.Cleanup.ColdStartThresholdMinutes < options.Cleanup.IdleThresholdMinutes)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.ColdStartThresholdMinutes must be greater than or equal to IdleThresholdMinutes.");
        }

        if (options.Cleanup.MaxReprocessamentos <= 0)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.MaxReprocessamentos must be greater than 0.");
        }

        if (options.Cleanup.DisconnectGracePeriodMinutes <= 0)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.DisconnectGracePeriodMinutes must be greater than 0.");
        }

        if (options.Cleanup.PostDeployReconnectGracePeriodMinutes <= 0)
        {
            return ValidateOptionsResult.Fail(
                "EC2 Cleanup.PostDeployReconnectGracePeriodMinutes must be greater than 0.");
        }

        // Whitespace counts as absent for both farm settings, so a whitespace URL with no key
        // passes as if neither were set.
        var hasAvailableFarmsUrl = !string.IsNullOrWhiteSpace(options.AvailableFarmsUrl);
        var hasAvailableFarmsAuthorizationKey = !string.IsNullOrWhiteSpace(options.AvailableFarmsAuthorizationKey);

        // Only an absolute URI passes, so a relative path such as /farms fails. The format check
        // runs before the pairing checks, so a malformed URL with no key reports the format error.
        if (hasAvailableFarmsUrl && !Uri.TryCreate(options.AvailableFarmsUrl, UriKind.Absolute, out _))
        {
            return ValidateOptionsResult.Fail("EC2 AvailableFarmsUrl must be a valid absolute URL.");
        }

        // Together with the next check, this makes the URL and key all-or-nothing: either both are
        // set or both are blank.
        if (hasAvailableFarmsUrl && !hasAvailableFarmsAuthorizationKey)
        {
            return ValidateOptionsResult.Fail("EC2 AvailableFarmsAuthorizationKey is required when AvailableFarmsUrl is configured.");
        }

        if (!hasAvailableFarmsUrl && hasAvailableFarmsAuthorizationKey)
        {
            return ValidateOptionsResult.Fail("EC2 AvailableFarmsUrl is required when AvailableFarmsAuthorizationKey is configured.");
        }

        return ValidateOptionsResult.Success;
    }
}
