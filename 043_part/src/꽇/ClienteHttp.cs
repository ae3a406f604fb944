/*
 * Sends REST requests to the base URL given at construction and turns each response into a
 * 꽀.ResultadoOperacao. Get and Post both go through Executa, which builds the request with the
 * inherited 꽀 method and copies any extra header fields. It then sets the body, UTF-8 encoding,
 * content type and accept values, sends the request and hands the response to MontaRetorno. The
 * response body always becomes the result's message, and only status 200, 201 or 202 counts as
 * success.
 */
using a;
using System.Net;
using System.Text;
using EMethod = 꽀.RequisicaoRestServico.EMethod;

namespace 꽇
{
    public class ClienteHttp : 꽫.ClienteHttpBase
    {
        /// <summary>
        /// Set once by the constructor and combined with each call's path in Executa.
        /// </summary>
        private string _urlBase;

        public ClienteHttp(string p_sUrlBase)
        {
            this._urlBase = p_sUrlBase;
        }

        public 꽀.ResultadoOperacao Get(string p_sCaminho, string p_sCorpo = "", 꾈.Cabecalho p_oCabecalho = null)
        {
            return this.Executa(EMethod.GET, p_sCaminho, p_sCorpo, p_oCabecalho);
        }

        public 꽀.ResultadoOperacao Post(string p_sCaminho, string p_sCorpo = "", 꾈.Cabecalho p_oCabecalho = null, bool p_bOpcao = true)
        {
            return this.Executa(EMethod.POST, p_sCaminho, p_sCorpo, p_oCabecalho);
        }

        private 꽀.ResultadoOperacao Executa(EMethod p_eMetodo, string p_sCaminho, string p_sCorpo = "", 꾈.Cabecalho p_oCabecalho = null)
        {
            꽀.RequisicaoRestServico q_requisicao = this.꽀(this._urlBase, p_sCaminho, p_eMetodo);
            // A null header adds no extra fields, and the request still gets the fixed content
            // type and accept values below.
            if (p_oCabecalho != null)
            {
                foreach (꾈.CamposAdicionais q_campo in p_oCabecalho.ObtemCampos())
                {
                    q_requisicao.AdicionarCabecalho(q_campo.Nome, q_campo.Valor);
                }
            }
            // The body is set for every method, GET included; with the default arguments it is an
            // empty string.
            q_requisicao.SetPostData(p_sCorpo);
            q_requisicao.SetEncodingPost(Encoding.UTF8.BodyName);
            q_requisicao.SetContentType(gv.꽋꽽());
            q_requisicao.SetAccept(gv.꽋꽽());
            꽀.RespostaRestServico q_resposta = q_requisicao.Enviar(gv.꽵());
            return this.MontaRetorno(q_resposta);
        }

        private 꽀.ResultadoOperacao MontaRetorno(꽀.RespostaRestServico p_oResposta)
        {
            // The result starts as a failure, and the numeric status is recorded whatever it is.
            // For example, a 404 gives code 404, success false, and the body as the message.
            꽀.ResultadoOperacao q_retorno = new 꽀.ResultadoOperacao(false);
            q_retorno.DefinirCodigo((long)p_oResposta.GetStatusCode());
            HttpStatusCode q_status = p_oResposta.GetStatusCode();
            if (q_status == HttpStatusCode.OK || q_status == HttpStatusCode.Created || q_status == HttpStatusCode.Accepted)
            {
                q_retorno.DefinirMensagem(p_oResposta.GetConteudo());
                q_retorno.DefinirSucesso(true);
            }
            else
            {
                q_retorno.DefinirMensagem(p_oResposta.GetConteudo());
            }
            return q_retorno;
        }
    }
}
