/*
 * Posts an XML body to one fixed address and treats only a 200 OK reply as success.
 */
using System.Net;
using Nucleo;
using Recursos;

namespace Servicos
{
    internal class ClienteEnvioXml
    {
        /// <summary>
        /// Read once, when the type is first used, and shared by every instance.
        /// </summary>
        private static string urlEnvio = Textos.UrlEnvio();

        public bool Enviar(string conteudo)
        {
            RequisicaoHttp requisicao = new RequisicaoHttp(urlEnvio);
            requisicao.DefinirUserAgent(Utilitarios.IdentificacaoCliente());
            requisicao.DefinirUrl(urlEnvio);
            requisicao.DefinirMetodo(RequisicaoHttp.EMethod.POST);
            requisicao.DefinirAccept(Textos.TipoConteudoXml());
            requisicao.DefinirTipoConteudo(Textos.TipoConteudoXml());
            requisicao.DefinirCorpo(conteudo);
            // Any other status returns false; exceptions from Executar aren't caught here and
            // reach the caller.
            return requisicao.Executar(string.Empty).StatusCode() == HttpStatusCode.OK;
        }
    }
}
