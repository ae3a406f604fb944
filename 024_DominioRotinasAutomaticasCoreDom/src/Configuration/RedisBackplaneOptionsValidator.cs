/*
 * Checks the Redis backplane settings only when Enabled is true. It then requires Endpoint to be
 * in host:port form with a port from 1 to 65535.
 */
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class RedisBackplaneOptionsValidator : IValidateOptions<RedisBackplaneOptions>
{
    public ValidateOptionsResult Validate(string? name, RedisBackplaneOptions options)
    {
        if (!options.Enabled)
        {
            return ValidateOptionsResult.Success;
        }

        if (string.IsNullOrWhiteSpace(options.Endpoint))
        {
            return ValidateOptionsResult.Fail("Redis Endpoint is required when Redis.Enabled is true.");
        }

        // Splitting at the last colon keeps any earlier colons in the host: "cache:6379" gives
        // port 6379. An index of 0 means an empty host, and -1 means there is no colon; both fail.
        // A trailing colon leaves the port empty, and port 0 or 65536 is out of range.
        var separador = options.Endpoint.LastIndexOf(':');
        if (separador <= 0
            || separador == options.Endpoint.Length - 1
            || !int.TryParse(options.Endpoint.AsSpan(separador + 1), out var port)
            || port < 1
            || port > 65535)
        {
            return ValidateOptionsResult.Fail("Redis Endpoint must be in the form \"host:port\" with a valid port.");
        }

        return ValidateOptionsResult.Success;
    }
}
