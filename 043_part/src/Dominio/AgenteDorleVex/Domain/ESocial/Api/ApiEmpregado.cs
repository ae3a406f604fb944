namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// The "employee" block of an ingestion event (ApiEvento/ApiEnvioLote). Nothing in the project reads or sets its fields, so it
    /// carries none and is left out of the JSON while null.
    /// </summary>
    internal class ApiEmpregado
    {
    }
}
