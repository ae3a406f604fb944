namespace Dominio.RotinasAutomaticas.Core.Common.Messaging;

/// <summary>
/// Backend used to persist saga state.
/// </summary>
public enum SagaPersistence
{
    /// <summary>
    /// InMemory is the default value (0); saga state is then held only in process memory.
    /// </summary>
    InMemory,
    DynamoDb
}
