namespace Dominio.RotinasAutomaticas.Client.OrchestratorApi.Common.Models.Requests
{
    /// <summary>
    /// The channel's context a socket service answers (TransmissionFormat(response, ...)), written
    /// from those callers: the ids it reads are the context's login (the event) and client id, as
    /// the service's own handlers read them (꽇.ManipuladorComunicacaoEmpresa: company = 꽀(), contact = 꽫()).
    /// </summary>
    public class CloseResponse
    {
        private readonly 꽒.IConfiguracaoWebSocket contexto;

        public CloseResponse(꽒.IConfiguracaoWebSocket contexto)
        {
            this.contexto = contexto;
        }

        public string EventGuid()
        {
            return contexto.꽀();
        }

        public string ClientGuid()
        {
            return contexto.꽫();
        }
    }
}
