using apiReceitaIntegra.Enums;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Makes the request to a path of a Receita Integra API (ReceitaIntegraLgpdDeclaracaoApiService,
    /// ReceitaIntegraApiService.SendRequest): the API's address joined to the path, with the access
    /// token as the Bearer authorization when one is given. The APIs' addresses are not in the
    /// checkout: they are read from TextosReceitaIntegra (values not in the project), and fail there.
    /// </summary>
    public class CallReceitaIntegraApiRequestFactory
    {
        public CallReceitaIntegraApiRequest Create(ApiServiceType tipo, string caminho, CallReceitaIntegraApiRequest.EMethod metodo, string accessToken)
        {
            CallReceitaIntegraApiRequest requisicao = new CallReceitaIntegraApiRequest(Endereco(tipo) + caminho, metodo);
            if (!string.IsNullOrEmpty(accessToken))
            {
                requisicao.addHeader(Recursos.Textos.Authorization(), Recursos.Textos.Bearer() + accessToken);
            }
            return requisicao;
        }

        private static string Endereco(ApiServiceType tipo)
        {
            switch (tipo)
            {
                case ApiServiceType.ReceitaIntegraLgpd:
                    return TextosReceitaIntegra.BASE_URL_LGPD;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(tipo));
            }
        }
    }
}
