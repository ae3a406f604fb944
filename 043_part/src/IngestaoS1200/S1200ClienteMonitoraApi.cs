namespace IngestaoS1200
{
    using Dominio.AgenteDorleVex.Domain.ESocial.Api;

    /// <summary>
    /// The client the S-1200 pipeline sends each event through: the service's eSocial ingestion
    /// API client (ApiIngestaoESocial: the event endpoint, the address from the registry or the
    /// payroll path, the JWT credential and its renewal on 401) under the names this caller uses.
    /// </summary>
    internal class S1200ClienteMonitoraApi : ApiIngestaoESocial
    {
        public S1200ClienteMonitoraApi(IApiAutenticacao autenticacao) : base(autenticacao)
        {
        }

        public ResultadoMonitoraApi Enviar(string payload)
        {
            return new ResultadoMonitoraApi(this.EnviarEvento(payload));
        }
    }
}
