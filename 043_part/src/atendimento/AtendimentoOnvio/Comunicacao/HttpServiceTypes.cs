namespace atendimento.AtendimentoOnvio.Comunicacao
{
    /// <summary>
    /// The kind of sending of an HttpService. The checkout names only the default one (the REST
    /// request as the window's RequisicaoRESTFul sends it).
    /// </summary>
    public sealed class HttpServiceTypes
    {
        private static readonly HttpServiceTypes padrao = new HttpServiceTypes();

        private HttpServiceTypes()
        {
        }

        public static HttpServiceTypes Default()
        {
            return padrao;
        }
    }
}
