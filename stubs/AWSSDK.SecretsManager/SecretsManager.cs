// Stand-in for the AWS Secrets Manager client of the package AWSSDK.SecretsManager (not served by
// the registry here). Only what Core.Common's configuration provider calls: GetSecretValueAsync,
// sent as the service's JSON protocol (POST, X-Amz-Target secretsmanager.GetSecretValue), signed
// with AWSSDK.Core's Signature V4, to ServiceURL or the region's endpoint.
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Amazon.Runtime;
using Amazon.Runtime.Internal.Auth;
using Amazon.SecretsManager.Model;

namespace Amazon.SecretsManager
{
    public interface IAmazonSecretsManager : IDisposable
    {
        Task<GetSecretValueResponse> GetSecretValueAsync(GetSecretValueRequest request, CancellationToken cancellationToken = default);
    }

    public class AmazonSecretsManagerConfig : ClientConfig
    {
        public AmazonSecretsManagerConfig()
            : base(new Amazon.Runtime.Internal.DefaultConfigurationProvider([new DefaultConfiguration { Name = DefaultConfigurationMode.Standard, RetryMode = RequestRetryMode.Standard }])) { }
        public override string RegionEndpointServiceName => "secretsmanager";
        public override string ServiceVersion => "2017-10-17";
        public override string UserAgent => "aws-sdk-dotnet-secretsmanager-standin";

        public override Amazon.Runtime.Endpoints.Endpoint DetermineServiceOperationEndpoint(Amazon.Runtime.Endpoints.ServiceOperationEndpointParameters parameters) =>
            new(string.IsNullOrEmpty(ServiceURL)
                ? $"https://secretsmanager.{AuthenticationRegion ?? RegionEndpoint?.SystemName ?? "us-east-1"}.amazonaws.com/"
                : ServiceURL);
    }

    public class AmazonSecretsManagerClient : IAmazonSecretsManager
    {
        private readonly AWSCredentials _credentials;
        private readonly AmazonSecretsManagerConfig _config;
        private readonly HttpClient _http;

        public AmazonSecretsManagerClient(AWSCredentials credentials, AmazonSecretsManagerConfig config)
        {
            _credentials = credentials;
            _config = config;
            var handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(config.ProxyHost))
                handler.Proxy = new System.Net.WebProxy(config.ProxyHost, config.ProxyPort) { Credentials = config.ProxyCredentials };
            _http = new HttpClient(handler);
        }

        public async Task<GetSecretValueResponse> GetSecretValueAsync(GetSecretValueRequest request, CancellationToken cancellationToken = default)
        {
            var region = _config.AuthenticationRegion ?? _config.RegionEndpoint?.SystemName ?? "us-east-1";
            var uri = new Uri(_config.DetermineServiceOperationEndpoint(null).URL);
            var body = Encoding.UTF8.GetBytes(new System.Text.Json.Nodes.JsonObject { ["SecretId"] = request.SecretId }.ToJsonString());
            const string target = "secretsmanager.GetSecretValue", contentType = "application/x-amz-json-1.1";

            var creds = await _credentials.GetCredentialsAsync().ConfigureAwait(false);
            var now = DateTime.UtcNow;
            var amzDate = now.ToString("yyyyMMddTHHmmssZ");
            var host = uri.IsDefaultPort ? uri.Host : $"{uri.Host}:{uri.Port}";
            var headers = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                ["content-type"] = contentType, ["host"] = host, ["x-amz-date"] = amzDate, ["x-amz-target"] = target
            };
            if (creds.UseToken) headers["x-amz-security-token"] = creds.Token;
            var signedHeaders = string.Join(";", headers.Keys);
            var canonical = $"POST\n{uri.AbsolutePath}\n\n{string.Concat(headers.Select(h => $"{h.Key}:{h.Value}\n"))}\n{signedHeaders}\n{Convert.ToHexStringLower(SHA256.HashData(body))}";
            var signature = AWS4Signer.ComputeSignature(creds, region, now, "secretsmanager", signedHeaders, canonical);

            using var message = new HttpRequestMessage(HttpMethod.Post, uri) { Content = new ByteArrayContent(body) };
            message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
            message.Headers.TryAddWithoutValidation("X-Amz-Target", target);
            message.Headers.TryAddWithoutValidation("X-Amz-Date", amzDate);
            if (creds.UseToken) message.Headers.TryAddWithoutValidation("X-Amz-Security-Token", creds.Token);
            message.Headers.TryAddWithoutValidation("Authorization", signature.ForAuthorizationHeader);

            using var response = await _http.SendAsync(message, cancellationToken).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw new AmazonServiceException($"GetSecretValue falhou ({(int)response.StatusCode}): {text}");
            using var json = JsonDocument.Parse(text);
            return new GetSecretValueResponse
            {
                SecretString = json.RootElement.TryGetProperty("SecretString", out var s) ? s.GetString() : null
            };
        }

        public void Dispose() => _http.Dispose();
    }
}

namespace Amazon.SecretsManager.Model
{
    public class GetSecretValueRequest : AmazonWebServiceRequest
    {
        public string SecretId { get; set; }
    }

    public class GetSecretValueResponse : AmazonWebServiceResponse
    {
        public string SecretString { get; set; }
    }
}
