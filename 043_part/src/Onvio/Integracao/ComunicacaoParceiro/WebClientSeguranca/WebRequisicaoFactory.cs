using System;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>
    /// Builds the login client's requests: the API's address (a value the project does not have) and the
    /// route, with the password as the query (the same form as TAP_Configuracao.GetConfigUri).
    /// </summary>
    public class WebRequisicaoFactory
    {
        public WebRequisicao Criar(EnderecosApi api, string rota, WebRequisicao.EMethod metodo, CredencialSenha credencial)
        {
            string endereco = (api == EnderecosApi.Validacao ? WebClientSegurancaTextos.EnderecoValidacao() : WebClientSegurancaTextos.EnderecoConfiguracao()) + rota;
            if (credencial != null)
            {
                endereco = new UriBuilder(endereco) { Query = WebClientSegurancaTextos.ParametroSenha() + credencial.Senha() }.Uri.ToString();
            }
            return new WebRequisicao(endereco, metodo);
        }
    }
}
