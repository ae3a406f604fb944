namespace Transport
{
    /// <summary>
    /// The channel's parameters a message handler builds its request from (BuildMessage), written
    /// from those callers: the company and client ids are the channel context's login and client id,
    /// as the service's handlers read them (꽇.ManipuladorComunicacaoEmpresa).
    /// </summary>
    public class MessageParameters
    {
        private readonly 꽒.IConfiguracaoWebSocket contexto;

        public MessageParameters(꽒.IConfiguracaoWebSocket contexto)
        {
            this.contexto = contexto;
        }

        public string GetCompanyId()
        {
            return contexto.꽀();
        }

        public string GetClientId()
        {
            return contexto.꽫();
        }
    }
}
