using System.Net;
using Newtonsoft.Json;

namespace 꽫
{
    /// <summary>
    /// The HTTP client the integrations' API clients derive from: it builds a request for a path
    /// under a base address and sends it, handing back the status with the body (as text, or read
    /// as JSON when the status is a success).
    /// </summary>
    public class ClienteHttpBase
    {
        public global::꽀.RequisicaoRestServico 꽀(string endereco, string caminho, global::꽀.RequisicaoRestServico.EMethod metodo)
        {
            return new global::꽀.RequisicaoRestServico(endereco + caminho, metodo);
        }

        public HttpStatusCode 꽀(global::꽀.RequisicaoRestServico requisicao, out string conteudo)
        {
            global::꽀.RespostaRestServico resposta = requisicao.Enviar(string.Empty);
            conteudo = resposta.GetConteudo();
            return resposta.GetStatusCode();
        }

        public T 꽀<T>(global::꽀.RequisicaoRestServico requisicao, out HttpStatusCode status)
        {
            global::꽀.RespostaRestServico resposta = requisicao.Enviar(string.Empty);
            status = resposta.GetStatusCode();
            if (status == HttpStatusCode.OK || status == HttpStatusCode.Created || status == HttpStatusCode.Accepted)
            {
                return JsonConvert.DeserializeObject<T>(resposta.GetConteudo());
            }
            return default(T);
        }
    }
}
