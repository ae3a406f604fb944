namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>The answer of an HttpRequest: the service's 꽀.RespostaRestServico with its content as GetContent.</summary>
    public class HttpResponse : global::꽀.RespostaRestServico
    {
        public HttpResponse(atendimento.RequisicaoRESTFulResposta resposta)
            : base(resposta)
        {
        }

        public string GetContent()
        {
            return this.GetConteudo();
        }
    }
}
