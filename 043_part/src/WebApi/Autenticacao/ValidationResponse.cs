namespace Autenticacao
{
    /// <summary>The token validation's answer that IntegrationService.ValidateToken reads. Written from its caller.</summary>
    public class ValidationResponse
    {
        public bool Valid { get; set; }
    }
}
