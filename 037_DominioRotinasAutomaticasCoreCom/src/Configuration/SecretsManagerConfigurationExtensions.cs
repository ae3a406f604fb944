using System.Text.Json;
using Amazon;
using Amazon.Runtime;
using Amazon.SecretsManager;
using Amazon.SecretsManager.Model;
using Dominio.RotinasAutomaticas.Core.Common.Aws;
using Microsoft.Extensions.Configuration;

namespace Dominio.RotinasAutomaticas.Core.Common.Configuration;

/// <summary>Extensões de bootstrap para carregar configuração do AWS Secrets Manager.</summary>
public static class SecretsManagerConfigurationExtensions
{
    /// <summary>
    /// Registra um provedor de configuração que lê um secret JSON plano do Secrets Manager.
    /// A chave DD_API_KEY é remapeada para OpenTelemetry:Otlp:Headers (dd-api-key=...);
    /// as demais chaves são mescladas como estão.
    /// </summary>
    public static IConfigurationBuilder AddSecretsManager(
        this IConfigurationBuilder builder,
        Action<SecretsManagerOptions> configure,
        ProxyOptions proxy)
    {
        // configure runs once here, so the options are fixed at registration time and later
        // changes to the lambda's captured values are not seen.
        var options = new SecretsManagerOptions();
        configure(options);
        builder.Add(new SecretsManagerConfigurationSource(options, proxy));
        return builder;
    }
}

/// <summary>Source do Secrets Manager.</summary>
public sealed class SecretsManagerConfigurationSource : IConfigurationSource
{
    private SecretsManagerOptions _options;
    private ProxyOptions _proxy;

    /// <summary>Inicializa uma nova instância da classe <see cref="SecretsManagerConfigurationSource"/>.</summary>
    public SecretsManagerConfigurationSource(SecretsManagerOptions options, ProxyOptions proxy)
    {
        _options = options;
        _proxy = proxy;
    }

    /// <inheritdoc />
    public IConfigurationProvider Build(IConfigurationBuilder builder) =>
        new SecretsManagerConfigurationProvider(_options, _proxy);
}

/// <summary>Provider que lê um secret JSON plano do Secrets Manager.</summary>
public sealed class SecretsManagerConfigurationProvider : ConfigurationProvider
{
    private SecretsManagerOptions _options;
    private ProxyOptions _proxy;

    /// <summary>Inicializa uma nova instância da classe <see cref="SecretsManagerConfigurationProvider"/>.</summary>
    public SecretsManagerConfigurationProvider(SecretsManagerOptions options, ProxyOptions proxy)
    {
        _options = options;
        _proxy = proxy;
    }

    /// <inheritdoc />
    public override void Load()
    {
        // When disabled the provider adds no keys, and later sources or defaults apply unchanged.
        if (!_options.Enabled)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(_options.SecretId))
        {
            throw new InvalidOperationException(
                "SecretsManager:Enabled=true mas SecretsManager:SecretId não foi informado. " +
                "Verifique se DOTNET_ENVIRONMENT está definido e se o appsettings do ambiente foi carregado.");
        }

        try
        {
            using var client = this.CriarClient();
            // Blocks on the async call because IConfigurationProvider.Load is synchronous.
            var response = client.GetSecretValueAsync(
                new GetSecretValueRequest { SecretId = _options.SecretId }).GetAwaiter().GetResult();

            if (string.IsNullOrWhiteSpace(response.SecretString))
            {
                throw new InvalidOperationException(
                    $"Secret '{_options.SecretId}' não contém SecretString.");
            }

            foreach (var (key, value) in MapearSecret(response.SecretString, _options.RequiredKeys))
            {
                Data[key] = value;
            }
        }
        catch (Exception ex)
        {
            // Writes to stderr because logging is not yet built while configuration loads; the
            // exception is rethrown so startup still fails.
            Console.Error.WriteLine(
                $"[SecretsManager] Falha ao carregar o secret '{_options.SecretId}' " +
                $"(região '{_options.Region}'): {ex.Message}");
            throw;
        }
    }

    /// <summary>Interpreta a SecretString e produz os pares chave/valor a serem mesclados na configuração.</summary>
    public static IEnumerable<KeyValuePair<string, string>> MapearSecret(
        string secretString,
        IReadOnlyCollection<string>? requiredKeys = null)
    {
        Dictionary<string, string?> json;
        try
        {
            // The secret must be a flat object of string or null values; nested objects or numbers
            // raise JsonException and become an InvalidOperationException.
            json = JsonSerializer.Deserialize<Dictionary<string, string?>>(secretString)
                ?? throw new InvalidOperationException("Secret não é um objeto JSON válido.");
        }
        catch (JsonException ex)
        {
            throw new InvalidOperationException("Secret não é um objeto JSON válido.", ex);
        }

        // Required keys are checked against the raw JSON names, so listing DD_API_KEY checks it
        // before it is remapped.
        if (requiredKeys is { Count: > 0 })
        {
            ValidarChavesObrigatorias(json, requiredKeys);
        }

        var pares = new Dictionary<string, string>();

        foreach (var (key, value) in json)
        {
            if (string.Equals(key, "DD_API_KEY", StringComparison.OrdinalIgnoreCase))
            {
                // DD_API_KEY is matched case-insensitively and stored as "dd-api-key=<value>"; a
                // null value yields "dd-api-key=".
                pares["OpenTelemetry:Otlp:Headers"] = $"dd-api-key={value}";
            }
            else
            {
                // Null values are stored as null despite the non-null type; keys differing only by
                // case overwrite each other in configuration.
                pares[key] = value!;
            }
        }

        return pares;
    }

    /// <summary>
    /// Falha, com mensagem clara, quando o secret não traz as chaves do contrato da SecretString
    /// (ausentes ou vazias). Evita subir o worker com configuração parcial.
    /// </summary>
    private static void ValidarChavesObrigatorias(
        Dictionary<string, string?> pares,
        IReadOnlyCollection<string> requiredKeys)
    {
        // Key lookup uses the deserialized dictionary's default ordinal comparer, so required keys
        // must match case exactly.
        var faltantes = requiredKeys
            .Where(chave => !pares.TryGetValue(chave, out var valor) || string.IsNullOrWhiteSpace(valor))
            .ToList();

        if (faltantes.Count > 0)
        {
            throw new InvalidOperationException(
                "Secret não contém as chaves obrigatórias (ou estão vazias): " +
                string.Join(", ", faltantes) + ".");
        }
    }

    private IAmazonSecretsManager CriarClient()
    {
        // Any non-empty ServiceURL selects the local endpoint with fixed local credentials and
        // skips the proxy.
        if (!string.IsNullOrWhiteSpace(_options.ServiceURL))
        {
            var localConfig = new AmazonSecretsManagerConfig
            {
                ServiceURL = _options.ServiceURL,
                AuthenticationRegion = _options.Region
            };

            return new AmazonSecretsManagerClient(
                new BasicAWSCredentials("test", "test"),
                localConfig);
        }

        var config = new AmazonSecretsManagerConfig
        {
            RegionEndpoint = RegionEndpoint.GetBySystemName(_options.Region)
        };

        // The proxy is applied only on the AWS path; instance credentials bypass it through their
        // own HTTP client.
        AwsClientProxy.AplicarProxy(config, _proxy);

        // Credenciais lidas do IMDSv2 da instância EC2.
        var credentials = new Ec2InstanceProfileCredentials();

        return new AmazonSecretsManagerClient(credentials, config);
    }
}
