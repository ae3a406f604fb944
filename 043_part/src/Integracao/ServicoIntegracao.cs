using Autenticacao;
using Modelos;
using Nucleo;
using Rest;

namespace Integracao
{
    /// <summary>
    /// The service client ClienteToken asks for a token through: the web API clients' TokenService
    /// (the same credential source and the same seven-part send), under the names this caller uses.
    /// Enviar goes to the address of the service named, and its result carries the answer as a
    /// RespostaHttp. The services' addresses are not in the checkout: they are read from the
    /// hidden table, and fail there.
    /// </summary>
    public class ServicoIntegracao : TokenService
    {
        public Credencial ObterCredencial()
        {
            Result resultado = this.GetCredential();
            Credential credencial = resultado.IsSuccess() ? resultado.Data() as Credential : null;
            return credencial == null ? null : credencial as Credencial ?? new Credencial(credencial.Token());
        }

        public Resultado Enviar(Servicos servico, RestRequest.EMethod metodo, Credencial credencial, string rota, string corpo, string parametros, string tipoConteudo)
        {
            Result enviado = this.Send(Endereco(servico), metodo, credencial, rota, corpo, parametros, tipoConteudo);
            Resultado resultado = new Resultado(enviado.IsSuccess());
            resultado.DefinirCodigo(enviado.StatusCode());
            resultado.DefinirMensagem(enviado.Message());
            RestResponse resposta = enviado.Data() as RestResponse;
            if (resposta != null)
            {
                resultado.DefinirConteudo(new RespostaHttp(resposta));
            }
            return resultado;
        }

        private static string Endereco(Servicos servico)
        {
            switch (servico)
            {
                case Servicos.Autenticacao:
                    return EnderecosServicos.Autenticacao();
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(servico));
            }
        }
    }
}
