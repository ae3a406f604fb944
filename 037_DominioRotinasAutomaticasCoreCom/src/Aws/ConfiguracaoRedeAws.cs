using Amazon.Runtime;
using System.Net;
using System.Net.Http;
using Refit;

namespace Dominio.RotinasAutomaticas.Core.Common.Aws;

/// <summary>
/// Configuração de proxy HTTP.
/// Veja <see cref="AwsClientProxy"/> (clients AWS) e <see cref="HttpProxyDefaults"/>
/// (proxy padrão do processo) para onde estes valores são aplicados.
/// </summary>
public class ProxyOptions
{
    public bool EnableProxy { get; set; }
    public string ProxyAddress { get; set; } = string.Empty;
    public int ProxyPort { get; set; }
    public string ProxyUser { get; set; } = string.Empty;
    public string ProxyPassword { get; set; } = string.Empty;
}

/// <summary>
/// Aplica o <see cref="ProxyOptions"/> ao <see cref="ClientConfig"/> de qualquer client AWS.
/// </summary>
public static class AwsClientProxy
{
    /// <summary>
    /// Aplica o proxy aos clients AWS (S3, DynamoDB, SQS, SES, etc.).
    /// </summary>
    public static void AplicarProxy(ClientConfig config, ProxyOptions proxy)
    {
        // An enabled proxy with an empty address is treated as disabled and leaves the config
        // untouched.
        if (!proxy.EnableProxy || string.IsNullOrWhiteSpace(proxy.ProxyAddress))
        {
            return;
        }

        config.ProxyHost = proxy.ProxyAddress;
        config.ProxyPort = proxy.ProxyPort;
        // An empty user falls back to the process's default network credentials and ignores
        // ProxyPassword.
        config.ProxyCredentials = string.IsNullOrEmpty(proxy.ProxyUser)
            ? CredentialCache.DefaultNetworkCredentials
            : new NetworkCredential(proxy.ProxyUser, proxy.ProxyPassword);
    }
}

/// <summary>
/// Contrato Refit do IMDSv2 — endpoints do EC2 Instance Metadata Service.
/// O header do token é declarado aqui: cada método só precisa passar o token.
/// </summary>
public interface IAwsInstanceMetadataApi
{
    [Put("/latest/api/token")]
    Task<ApiResponse<string>> GetImdsV2TokenAsync(
        [Header("X-aws-ec2-metadata-token-ttl-seconds")] string ttlSeconds,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The {**property} catch-all keeps the slashes of multi-segment paths such as
    /// iam/security-credentials/ instead of escaping them.
    /// </summary>
    [Get("/latest/meta-data/{**property}")]
    Task<ApiResponse<string>> GetMetadataAsync(
        string property,
        [Header("X-aws-ec2-metadata-token")] string token,
        CancellationToken cancellationToken = default);

    /// <summary>Credenciais temporárias de uma role — o JSON é tipado, sem JsonDocument manual.</summary>
    [Get("/latest/meta-data/iam/security-credentials/{role}")]
    Task<ApiResponse<ImdsCredentials>> GetInstanceProfileCredentialsAsync(
        string role,
        [Header("X-aws-ec2-metadata-token")] string token,
        CancellationToken cancellationToken = default);
}

/// <summary>
/// DTO das credenciais temporárias do IMDSv2.
/// </summary>
public sealed class ImdsCredentials
{
    [System.Text.Json.Serialization.JsonPropertyName("Code")]
    public string? Code { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("AccessKeyId")]
    public string? AccessKeyId { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("SecretAccessKey")]
    public string? SecretAccessKey { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("Token")]
    public string? Token { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("Expiration")]
    public DateTime? Expiration { get; set; }

    /// <summary>
    /// Converte em <see cref="RefreshingAWSCredentials.CredentialsRefreshState"/>, validando o
    /// payload (chaves ausentes, ex.: Code="Failed"/"AccessDenied").
    /// </summary>
    public RefreshingAWSCredentials.CredentialsRefreshState ToCredentialsRefreshState(string roleName)
    {
        // A failed role lookup returns a payload with Code set but no keys, so missing keys fail
        // here instead of building empty credentials.
        if (string.IsNullOrWhiteSpace(AccessKeyId) || string.IsNullOrWhiteSpace(SecretAccessKey))
        {
            throw new AmazonClientException(
                $"Credenciais IMDSv2 da role '{roleName}' incompletas (Code='{Code}').");
        }

        var immutable = new ImmutableCredentials(AccessKeyId, SecretAccessKey, Token);
        // When Expiration is absent a 15-minute lifetime is assumed; with the 5-minute preempt,
        // refresh happens after about 10 minutes.
        var expiracao = Expiration ?? DateTime.UtcNow.AddMinutes(15);
        return new RefreshingAWSCredentials.CredentialsRefreshState(immutable, expiracao);
    }
}

/// <summary>
/// Lê credenciais temporárias da role anexada à instância EC2 pelo IMDSv2.
/// <para>
/// Falhas (sem instance profile, IMDSv2 bloqueado ou desabilitado) aparecem como
/// <see cref="AmazonClientException"/> com mensagem objetiva.
/// </para>
/// </summary>
public sealed class Ec2InstanceProfileCredentials : RefreshingAWSCredentials
{
    /// <summary>
    /// The link-local IMDS address; it must stay in HttpProxyDefaults' bypass list too.
    /// </summary>
    private const string ImdsBaseUrl = "http://169.254.169.254";
    private const string SecurityCredentialsPath = "iam/security-credentials/";
    // TTL absoluto do token de sessão (máx. 6h = 21600). Renovado a cada GenerateNewCredentialsAsync.
    private const string TokenTtlSeconds = "21600";

    /// <summary>
    /// Client Refit tipado contra o IMDS — o header do token segue via parâmetro
    /// `[Header]` do método, o que elimina o repasse manual em cada chamada.
    /// </summary>
    private static readonly IAwsInstanceMetadataApi ImdsApi = RestService.For<IAwsInstanceMetadataApi>(CriarHttpClient());

    public Ec2InstanceProfileCredentials()
    {
        // Renova antes de expirar para evitar janelas sem credenciais durante operações longas.
        PreemptExpiryTime = TimeSpan.FromMinutes(5);
    }

    /// <summary>
    /// Sync path blocks on the async one so both SDK entry points share one implementation.
    /// </summary>
    protected override RefreshingAWSCredentials.CredentialsRefreshState GenerateNewCredentials() =>
        this.GenerateNewCredentialsAsync().GetAwaiter().GetResult();

    protected override async Task<RefreshingAWSCredentials.CredentialsRefreshState> GenerateNewCredentialsAsync()
    {
        var token = await ObterTokenImdsV2Async().ConfigureAwait(false);
        // The listing is trimmed of surrounding whitespace; with several roles the whole text
        // would be used as one name.
        var roleName = (await ObterMetadataAsync(SecurityCredentialsPath, token).ConfigureAwait(false)).Trim();
        if (string.IsNullOrWhiteSpace(roleName))
        {
            throw new AmazonClientException(
                "IMDSv2 não retornou nenhuma role no instance profile. " +
                "Verifique se há uma IAM Role anexada à instância EC2.");
        }

        // O Content tipado de ImdsCredentials passa por ToCredentialsRefreshState,
        // que valida o payload (campos incompletos).
        var response = await ImdsApi.GetInstanceProfileCredentialsAsync(roleName, token).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode || response.Content is null)
        {
            throw new AmazonClientException(
                $"Falha ao obter as credenciais IMDSv2 da role '{roleName}' (StatusCode {(int)response.StatusCode}).");
        }

        var body = response.Content.ToCredentialsRefreshState(roleName);
        return body;
    }

    /// <summary>
    /// Obtém um token IMDSv2 (PUT /latest/api/token), com TTL absoluto de 6h.
    /// Um novo token é obtido a cada renovação das credenciais.
    /// </summary>
    private static async Task<string> ObterTokenImdsV2Async()
    {
        using var response = await ImdsApi.GetImdsV2TokenAsync(TokenTtlSeconds).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode || string.IsNullOrWhiteSpace(response.Content))
        {
            throw new AmazonClientException(
                $"Falha ao obter o token IMDSv2 (StatusCode {(int)response.StatusCode}). " +
                "O IMDSv2 pode estar bloqueado (hop limit) ou desabilitado na instância.");
        }

        // The token is trimmed because it is sent back verbatim in a header.
        return response.Content.Trim();
    }

    /// <summary>GET de um path do IMDS aplicando o header obrigatório do IMDSv2.</summary>
    private static async Task<string> ObterMetadataAsync(string property, string token)
    {
        using var response = await ImdsApi.GetMetadataAsync(property, token).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            throw new AmazonClientException(
                $"Falha ao consultar metadata IMDSv2 '{property}' (StatusCode {(int)response.StatusCode}).");
        }

        // A successful empty body becomes an empty string, which the caller treats as "no role".
        return response.Content ?? string.Empty;
    }

    /// <summary>
    /// Cliente HTTP para o IMDS sem proxy — o endpoint link-local não deve ser
    /// atravessado pelo proxy da borda.
    /// </summary>
    private static HttpClient CriarHttpClient() =>
        new(new HttpClientHandler { UseProxy = false })
        {
            // The short timeout keeps startup from hanging when no metadata service is reachable.
            // AWS_EC2_METADATA_SERVICE_ENDPOINT (the SDK's own setting) points it elsewhere.
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("AWS_EC2_METADATA_SERVICE_ENDPOINT") ?? ImdsBaseUrl),
            Timeout = TimeSpan.FromSeconds(10)
        };
}
