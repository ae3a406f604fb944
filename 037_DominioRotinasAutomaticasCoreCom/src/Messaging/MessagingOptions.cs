namespace Dominio.RotinasAutomaticas.Core.Common.Messaging;

/// <summary>
/// Section "Messaging": transport, saga persistence and the settings each of them needs; checked by
/// <see cref="MessagingOptionsValidator"/>.
/// </summary>
public class MessagingOptions
{
    public MessagingTransport Transport { get; set; }
    public SagaPersistence SagaPersistence { get; set; }
    public SagaDynamoDbOptions SagaDynamoDb { get; set; } = new();
    public SqsOptions Sqs { get; set; } = new();
}

public class SagaDynamoDbOptions
{
    public string? TableName { get; set; }
}

public class SqsOptions
{
    public string? Region { get; set; }
    public int VisibilityTimeoutSeconds { get; set; }
    public int MaxVisibilityTimeoutSeconds { get; set; }
    public int PrefetchCount { get; set; }
    public int ConcurrentMessageLimit { get; set; }
}
