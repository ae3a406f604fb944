namespace OpenArenaControlChat.Models
{
    /// <summary>
    /// Endereço, credenciais e limites da conexão com o serviço de IA.
    /// </summary>
    public class ApiConfiguration
    {
        public string BaseUrl { get; set; }
        public string AuthEndpoint { get; set; }
        public string QueryEndpoint { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public int TimeoutSeconds { get; set; }
        public int MaxRetries { get; set; }

        public string AuthUrl => BaseUrl + AuthEndpoint;
    }
}
