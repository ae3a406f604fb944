using Microsoft.Win32;
using System;
using System.Net;

namespace 꽫
{
    /// <summary>
    /// Classe que realiza os processamentos do token do garvelia.
    /// </summary>
    public static class GarveLiaToken
    {
        //Variáveis de inicialização
        private static readonly string _urlToken;
        /// <summary>
        /// Plain base HTTP client, so token requests carry no agency key.
        /// </summary>
        private static readonly ClienteHttpBase _http;

        /// <summary>
        /// Consulta o sistema garvelia para valor do token atual.
        /// </summary>
        /// <param name="dataPath">Caminho da chamada.</param>
        /// <param name="tokenGarveLia">Token de autenticação do GarveLia.</param>
        /// <returns>True se a consulta retornou sucesso.</returns>
        public static bool TryGetAccessCode(string dataPath, out string tokenGarveLia)
        {
            // Sent without an agency key header.
            var request = _http.꽀(_urlToken, dataPath, global::꽀.RequisicaoRestServico.EMethod.GET);
            request.SetUserAgent(꽫꽈.꽀());

            // Only exactly OK counts as success; tokenGarveLia is filled by the call no matter
            // what status comes back.
            return _http.꽀(request, out tokenGarveLia) == HttpStatusCode.OK;
        }

        /// <summary>
        /// Obtem do registro do Windows a URL de consulta do token.
        /// </summary>
        /// <param name="urlToken">URL de consulta do token.</param>
        private static void ObterUrlToken(out string urlToken)
        {
            RegistryKey registryKey = 꽫꽢.꽀();

            try
            {
                // A missing value throws on ToString, and the built-in URL is used instead.
                urlToken = registryKey.GetValue(a.gv.꽍꾗()).ToString();
            }
            catch (Exception)
            {
                urlToken = a.gv.꾃꼠();
            }
        }

        /// <summary>
        /// A failure here would make the type unusable, which is why the URL read catches
        /// everything.
        /// </summary>
        static GarveLiaToken()
        {
            ObterUrlToken(out _urlToken);

            _http = new ClienteHttpBase();
        }
    }
}           
