/*
 * Runs REST calls for the cost module and routes failed responses first through ControleCustos
 * error mapping and then, for anything unmapped, through the base handling.
 */
using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;
using atendimento.Solbenor;
using Newtonsoft.Json;
using System;
using atendimento.AtendimentoSolbenor;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio.Custos
{
    public class ControleRequisicaoCustos : ControleRequisicaoOnvioAssincrono
    {
        /// <summary>
        /// For Forbidden the user's token is cleared and a login error is flagged; NotFound and
        /// Conflict for new records stop here and skip the base handling.
        /// </summary>
        protected override void verificaErroRequisicao(Retorno aRetorno, RequisicaoRESTFulResposta aResposta, SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            var llColocarErroRetorno = false;
            var custos = new ControleCustos(iConexao);
            llColocarErroRetorno = custos.verificaErroRequisicao(aRetorno, aResposta, iDadosAcaoOnvio);
            if (llColocarErroRetorno)
            {
                if (aRetorno.codigoAdicional == (int)ApiErros.BaaSContratanteAvulsoVerificarAssinatura)
                {
                    aOnvioCredentialsUsuario.clearToken();
                    setOcorreuErroLogin(true);
                }
            }
            else
            {
                base.verificaErroRequisicao(aRetorno, aResposta, aOnvioCredentialsUsuario);
            }
        }

        private SolbenorHttpRequester onvioHttpRequester = new SolbenorHttpRequester();
        /// <summary>
        /// Sends a request with an empty body, the user's long token, UTF-8 text/plain and the
        /// monitoring headers. A Retorno of true only means nothing threw: the HTTP status is read
        /// from the response placed in objetoAdicional. Any exception, including from the
        /// credential lookup, gives false with its message.
        /// </summary>
        public Retorno executarRequisicao(string asUrl, RequisicaoRESTFul.EMethod aMethod, string asEndPoint = "")
        {
            Retorno requisicao;

            try
            {
                requisicao = getOnvioCredentialsUsuario();

                RequisicaoRESTFulResposta resposta;
                var loUsuario = (SolbenorCredentialsUsuario)requisicao.objetoAdicional;

                var lo = onvioHttpRequester.NewRestRequest(asUrl, asEndPoint, aMethod, loUsuario.LongToken);
                lo.EncodingPost = System.Text.Encoding.UTF8.BodyName;
                lo.UserAgent = "ContabilAgente/9.21";
                lo.ContentType = "text/plain";
                lo.Headers.Add(getHeadersMonitoria(loUsuario));

                resposta = lo.ExecutaRequisicao("");

                requisicao = new Retorno(true);
                requisicao.objetoAdicional = resposta;
            }
            catch (Exception e)
            {
                requisicao = new Retorno(false, "Erro realizando requisição" + " : " + e.Message);
            }
            return requisicao;
        }
    }
}
