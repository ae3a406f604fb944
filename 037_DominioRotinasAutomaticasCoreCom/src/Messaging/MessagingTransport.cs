namespace Dominio.RotinasAutomaticas.Core.Common.Messaging;

/// <summary>
/// Transport that the microservice uses to publish and consume messages.
/// </summary>
public enum MessagingTransport
{
    /// <summary>
    /// InMemory is the default value (0) when no transport is configured.
    /// </summary>
    InMemory,
    AmazonSqs
}
