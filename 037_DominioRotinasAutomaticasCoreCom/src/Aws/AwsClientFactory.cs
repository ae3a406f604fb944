using Amazon.Runtime;

namespace Dominio.RotinasAutomaticas.Core.Common.Aws;

/// <summary>
/// Fábrica para clientes AWS .NET SDK V4.
/// Quando <c>ServiceURL</c> está definida (LocalStack), usa credenciais locais de LocalStack.
/// Caso contrário, usa o fluxo AWS normal (credenciais da máquina / profile).
/// </summary>
public static class AwsClientFactory
{
    /// <summary>Indica se um ServiceURL aponta para um endpoint local (LocalStack/mock).</summary>
    public static bool IsLocalStack(string? serviceUrl) => !string.IsNullOrWhiteSpace(serviceUrl);

    /// <summary>
    /// Cria credenciais locais compatíveis com LocalStack (chave fixa, sem rede).
    /// </summary>
    public static AWSCredentials CreateLocalStackCredentials() =>
        new BasicAWSCredentials("test", "test");

    /// <summary>
    /// Cria um cliente AWS .NET SDK V4 a partir de um <see cref="ClientConfig"/> de infra.
    /// Quando <paramref name="serviceUrl"/> está definida (LocalStack), usa as credenciais locais
    /// e aponta o endpoint; caso contrário delega para a configuração padrão (credenciais da máquina / profile).
    /// </summary>
    /// <typeparam name="TClient">Tipo do client AWS (ex.: <c>SimpleEmailServiceV2Client</c>, <c>AmazonDynamoDBClient</c>).</typeparam>
    /// <typeparam name="TConfig">Tipo do <see cref="ClientConfig"/> correspondente (ex.: <c>SimpleEmailServiceV2Config</c>, <c>AmazonDynamoDBConfig</c>).</typeparam>
    /// <param name="config">Configuração do client (já montada com <c>RegionEndpoint</c> e proxy).</param>
    /// <param name="serviceUrl">Endpoint customizado (LocalStack); quando informado, as credenciais locais são usadas no lugar das da config.</param>
    /// <param name="withCredentials">
    /// Constrói o client com as credenciais locais informadas (fluxo LocalStack). Ex.:
    /// <c>(creds, cfg) => new AmazonDynamoDBClient(creds, cfg)</c> ou
    /// <c>(creds, cfg) => new SimpleEmailServiceV2Client(creds, cfg)</c>.
    /// </param>
    /// <param name="withoutCredentials">Constrói o client com a config sem credenciais (fluxo padrão AWS). Ex.: <c>cfg => new AmazonDynamoDBClient(cfg)</c>.</param>
    public static TClient Create<TClient, TConfig>(
        TConfig config,
        string? serviceUrl,
        Func<AWSCredentials, TConfig, TClient> withCredentials,
        Func<TConfig, TClient> withoutCredentials)
        where TConfig : ClientConfig
    {
        ArgumentNullException.ThrowIfNull(config);
        ArgumentNullException.ThrowIfNull(withCredentials);
        ArgumentNullException.ThrowIfNull(withoutCredentials);

        // On the local path the config's ServiceURL is overwritten, mutating the caller's config
        // instance.
        if (IsLocalStack(serviceUrl))
        {
            config.ServiceURL = serviceUrl;
            return withCredentials(CreateLocalStackCredentials(), config);
        }

        // Here the client resolves credentials through the SDK's default chain, and
        // config.ServiceURL is left as the caller set it.
        return withoutCredentials(config);
    }
}
