namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// How the ingestion client (ApiIngestaoESocial) authenticates its requests: Autenticar adds
    /// the credentials to a request, Invalidar drops them after the server refused them (401).
    /// </summary>
    internal interface IApiAutenticacao
    {
        void Autenticar(ApiRequest request);

        void Invalidar();
    }
}
