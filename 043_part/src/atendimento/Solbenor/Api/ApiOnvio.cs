namespace atendimento.Solbenor.Api
{
    /// <summary>The Onvio APIs a service sends to (the services API at 058's SolbenorEnvironment.baseAddress).</summary>
    public enum ApiOnvio
    {
        Services
    }
}
