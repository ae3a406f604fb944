/*
 * Settings for an optional Redis backplane, which is off by default. When it is off, the validator
 * ignores every other field. By default TLS is on and a fixed channel prefix and region are used.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Configuration;

public class RedisBackplaneOptions
{
    public bool Enabled { get; set; }
    public string? Endpoint { get; set; }
    public string? AuthTokenSecretId { get; set; }
    public string AuthTokenSecretKey { get; set; } = "token";
    public bool UseTls { get; set; } = true;
    public string ChannelPrefix { get; set; } = "rotina-automatica";
    public string Region { get; set; } = "us-east-1";
}
