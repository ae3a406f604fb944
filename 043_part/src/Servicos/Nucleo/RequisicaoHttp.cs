namespace Nucleo
{
    /// <summary>
    /// HTTP request of the service framework (ClienteEnvioXml): the service's 꽀.RequisicaoRestServico (the window's
    /// RequisicaoRESTFul, whose EMethod it carries) under the names its callers use. The answer comes
    /// back as a RespostaHttp.
    /// </summary>
    public class RequisicaoHttp : 꽀.RequisicaoRestServico
    {
        public RequisicaoHttp(string url)
            : base(url)
        {
        }

        public void DefinirUrl(string url)
        {
            this.EndPoint = url;
        }

        public void DefinirMetodo(EMethod metodo)
        {
            this.Method = metodo;
        }

        public void DefinirTipoConteudo(string tipoConteudo)
        {
            this.ContentType = tipoConteudo;
        }

        public void DefinirAccept(string aceita)
        {
            this.Accept = aceita;
        }

        public void DefinirCorpo(string corpo)
        {
            this.PostData = corpo;
        }

        public void DefinirUserAgent(string agente)
        {
            this.UserAgent = agente;
        }

        /// <summary>Sends the request, with the parameters appended to the address.</summary>
        public RespostaHttp Executar(string parametros)
        {
            return new RespostaHttp(this.ExecutaRequisicao(parametros));
        }
    }
}
