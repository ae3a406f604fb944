using atendimento.Domain;

namespace TorreTro.Core
{
    /// <summary>
    /// Builds a request for a resource of a base address (the two joined as given), with the
    /// bearer token when one is given.
    /// </summary>
    public class HttpRequestFactory
    {
        public RequisicaoHttp Create(string baseAddress, string resource, RequisicaoHttp.EMethod method, string token)
        {
            RequisicaoHttp requisicao = new RequisicaoHttp(baseAddress + resource, method);
            if (!string.IsNullOrEmpty(token))
            {
                requisicao.AdicionarCabecalho("Authorization", "Bearer " + token);
            }
            return requisicao;
        }
    }
}
