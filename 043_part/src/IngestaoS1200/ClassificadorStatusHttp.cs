namespace IngestaoS1200
{
    using System.Net;
    using Dominio.AgenteDorleVex.Domain.ESocial.Api;

    /// <summary>
    /// The status categories of the ingestion API (ApiStatus): a success is any 2xx; an error that
    /// is not a server error (5xx, or 401 while the token is renewed: ApiStatus.ErroServidor) is
    /// definitive, so the event is not sent again; a server error leaves it for the next run.
    /// </summary>
    internal static class ClassificadorStatusHttp
    {
        public static bool EhSucesso(HttpStatusCode status)
        {
            return ApiStatus.Sucesso(status);
        }

        public static bool EhErroDefinitivo(HttpStatusCode status)
        {
            return !ApiStatus.Sucesso(status) && !ApiStatus.ErroServidor(status);
        }
    }
}
