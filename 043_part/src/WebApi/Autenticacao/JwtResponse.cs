namespace Autenticacao
{
    /// <summary>The token service's answer that IntegrationService.Authenticate reads. Written from its caller.</summary>
    public class JwtResponse
    {
        public string Token { get; set; }
    }
}
