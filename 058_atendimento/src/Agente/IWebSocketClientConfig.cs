/*
 * Connection settings for the WebSocket client: server address and token, an optional proxy with
 * its credentials, client identity, office code, environment and an enabled flag. GetServerUri
 * supplies the address as a Uri.
 */
using System;
using System.Security;

namespace atendimento.Agente
{
    public interface IWebSocketClientConfig
    {
        string ServerAddress { get; set; }
        string Token { get; set; }
        bool UseProxy { get; set; }
        string ProxyAddress { get; set; }
        string ProxyUser { get; set; }
        bool ProxyRequiresAuthentication { get; set; }
        string ProxyDomain { get; set; }
        SecureString ProxyPassword { get; set; }
        int ProxyPort { get; set; }
        SecureString ClientSecret { get; set; }
        /// <summary>
        /// ClientId is read-only through this contract, unlike the other settings.
        /// </summary>
        string ClientId { get; }
        bool UseDefaultCredentials { get; set; }
        string OfficeCode { get; set; }
        bool Enabled { get; set; }
        string Environment { get; set; }
        Uri GetServerUri();
    }
}
