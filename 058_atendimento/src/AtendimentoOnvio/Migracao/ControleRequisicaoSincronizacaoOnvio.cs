/*
 * Handles the HTTP side of the sync: login, sending a request XML within the session, and the raw
 * POST. efetuarLogin posts the form-encoded credentials and deserializes the answer into root. It
 * then keeps the session id in DadosSessao and records a status in the concurrency table.
 * realizarRequisicao posts the XML with the session id and classifies the return code. When the
 * session is rejected, it logs in again and retries recursively. getRequisicao cleans the body,
 * adds the session id to the URL for non-login calls, and reports network failure through
 * ControleErro.ibOcorreuErroInternet, which both callers check instead of catching exceptions.
 */
using atendimento.Enums;
using atendimento.Properties;
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Data;

namespace atendimento.AtendimentoOnvio.Migracao
{
    public class ControleRequisicaoSincronizacaoOnvio : ControleRequisicao
    {
        /// <summary>
        /// This must be set before efetuarLogin, which reads it outside its try block.
        /// </summary>
        public ArgumentosThread iArgumentosThread { get; set; }

        /// <summary>
        /// Whether a login happens depends on iArgumentosThread.ilTipoDestino, not on
        /// ai_tipo_destino. Any other destination returns false with no request.
        /// </summary>
        public override bool efetuarLogin(DestinationType ai_tipo_destino, bool abRefazerLogin = false)
        {
            bool lbRetorno = false;
            root ldr_root_login;
            string lsRequeicao = "";
            string lsRetornoLogin = "";
            string lsMonoStatus = "";

            if (this.iArgumentosThread.ilTipoDestino == DestinationType.AtendimentoOnvio)
            {
                ControleErro.ibOcorreuErroLoginSwift = false;
                ControleLogin.carregarUsuarioSenhaDA(this.iConexao);
                XmlSerializer xml;

                try
                {
                    this.iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.ConnectingDorleVex);
                    // The user and password are form-encoded; getRequisicao strips line breaks and
                    // adjusts characters before sending.
                    lsRequeicao = "ps_username=" + codificaValorPost(DadosSessao.isUsuario) + "&ps_password=" + codificaValorPost(DadosSessao.isSenha) + "&ps_serie=" + DadosSessao.isNumeroSerie + "&ps_versao=" + DadosSessao.isVersaoBanco;

                    // abMostrarMsg false skips the slow-request log. abLogin true keeps any old
                    // session id out of the URL.
                    lsRetornoLogin = this.getRequisicao(DadosSessao.isUrlMigracaoAtendimento, lsRequeicao, 
                        false, true);

                    // After a network failure getRequisicao returns an empty string and sets this
                    // flag, so the response is parsed only when the flag is clear.
                    if (!ControleErro.ibOcorreuErroInternet)
                    {
                        xml = new XmlSerializer(typeof(root));
                        // The response text is turned back into bytes with Encoding.Default, the
                        // system code page, before deserialization.
                        ldr_root_login = (root)xml.Deserialize(new MemoryStream(System.Text.Encoding.Default.GetBytes(lsRetornoLogin)));

                        // A "numero" of "0" in the first item means success: the first session id
                        // is kept for later requests, the wait becomes 60 and status "1" is
                        // recorded. Any other number stores the server message as the login error,
                        // sets the wait to 30 and records status "-1".
                        if (ldr_root_login.Items[0].numero == "0")
                        {
                            DadosSessao.isSessionIDMigracao = ldr_root_login.Items[0].sessao[0].id;
                            lbRetorno = true;
                            this.iGravaLog.gravarLog("Login realizado com sucesso.", (int)WriteLogConstants.ErroLog,
                                (short)TipoLogOperacao.Gravacao);
                            DadosSessao.ilTempoEsperaMono = 60;
                            lsMonoStatus = 1L.ToString();
                        }
                        else
                        {
                            ControleErro.ibOcorreuErroLoginSwift = true;
                            ControleErro.isErroLogin = ldr_root_login.Items[0].mensagem;
                            DadosSessao.ilTempoEsperaMono = 30;
                            lsMonoStatus = (-1L).ToString();
                        }
                    }
                    else
                    {
                        // A network failure leaves lsMonoStatus empty, so the concurrency table is
                        // not touched.
                        this.iGravaLog.gravarLog("Problema durante a requisição login.", (int)WriteLogConstants.ErroLog,
                            (short)TipoLogOperacao.ErroRequisicao);
                        DadosSessao.ilTempoEsperaMono = 30;
                    }

                }
                catch (Exception lEx)
                {
                    this.iGravaLog.gravarLog(lEx.Message + " login ", (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                }
                finally
                {
                    // The group status returns to Started whatever the outcome. Concurrency entry
                    // 4 is updated only when a response was parsed, and any exception there is
                    // discarded so it cannot change the login result.
                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);

                    try
                    {
                        if (!string.IsNullOrEmpty(lsMonoStatus))
                        {
                            ControleConcorrencia lControleConcorrencia = new ControleConcorrencia(this.iConexao);
                            lControleConcorrencia.atualizaTabelaConcorrencia(4, lsMonoStatus, "");
                        }
                    }
                    catch
                    {

                    }
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// RequestOk and RegistryNotFound both count as Success. An unauthenticated or missing
        /// session triggers a fresh login and a retry. Every other code marks the group WithError,
        /// logs the exchange and stores a message in iDadosAcao.isErro. alCodigoRetorno stays
        /// RequestOk except in that last branch.
        /// </summary>
        protected override GeneralReturns realizarRequisicao(string asXml, out string asRetorno, out XmlReturns alCodigoRetorno)
        {
            string lsRequisicao = "ps_sessao=" + DadosSessao.isSessionIDMigracao + "&ps_xml=";
            string lsRetorno = "";
            string lsHash = "";
            XmlReturns lmRetorno = XmlReturns.RequestOk;
            GeneralReturns lgRetorno = GeneralReturns.Error;

            lsRetorno = this.getRequisicao(DadosSessao.isUrlMigracaoAtendimento, lsRequisicao + codificaValorPost(asXml), true, false);
            asRetorno = lsRetorno;
            alCodigoRetorno = XmlReturns.RequestOk;

            if (!ControleErro.ibOcorreuErroInternet)
            {
                // iInteracaoBanco receives the current connection and action before the response
                // is read.
                this.iInteracaoBanco.iConexao = this.iConexao;
                this.iInteracaoBanco.iDadosAcao = this.iDadosAcao;

                lmRetorno = this.getRetorno(lsRetorno);
                lsHash = getMensagemRetorno(lsRetorno);

                switch (lmRetorno)
                {
                    case XmlReturns.RequestOk:
                    case XmlReturns.RegistryNotFound:
                        this.iGravaLog.gravarLog("Xml enviado : " + asXml + " \n Retorno com sucesso : " + lsRetorno, (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                        lgRetorno = GeneralReturns.Success;

                        break;
                    case XmlReturns.LoginNotAuthSession:
                    case XmlReturns.LoginSessionNotFound:
                        ControleErro.ibOcorreuErroLogin = true;

                        // The retry's result and out values replace those of this call. When the
                        // login fails, the request is aborted and an error text is stored instead.
                        if (this.efetuarLogin(DestinationType.DorleVex))
                        {
                            lgRetorno = this.realizarRequisicao(asXml, out asRetorno, out alCodigoRetorno);
                        }
                        else
                        {
                            lgRetorno = GeneralReturns.AbortRequest;
                            this.iDadosAcao.isErro = "Sessão de login não autenticada";
                        }

                        break;
                    default:

                        this.iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);

                        // An empty message means none could be read from the response, so a fixed
                        // text becomes isErro. Otherwise the response's own message is used. Both
                        // paths log the raw response together with the XML that was sent.
                        if (lsHash.Equals(""))
                        {
                            this.iGravaLog.gravarLog("Problema de requisição ao obter retorno do XML", (int)WriteLogConstants.RegistraLog, (short)TipoLogOperacao.Gravacao);
                            this.iDadosAcao.isErro = "Problema de requisição ao obter retorno do XML";
                            this.iGravaLog.gravarLog("Erro Xml Retorno: " + lsRetorno + " \n Erro realizando requisição : Problema de requisição ao obter retorno do XML " +
                                "\n Xml que apresentou erro : "
                                + asXml, (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                        }
                        else
                        {
                            this.iGravaLog.gravarLog(lsHash, (int)WriteLogConstants.RegistraLog, (short)TipoLogOperacao.Gravacao);
                            this.iDadosAcao.isErro = lsHash;
                            this.iGravaLog.gravarLog("Erro Xml Retorno: " + lsRetorno + " \n Erro realizando requisição : " + getTextoRetorno(lsRetorno) +
                                " \n Xml que apresentou erro : "
                                + asXml, (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                        }

                        // The protocol number taken from the response is kept as the action's
                        // receive sequence.
                        this.iDadosAcao.ilSequencialGrupoRecebimento = this.getProtocolo(lsRetorno);
                        alCodigoRetorno = lmRetorno;
                        break;
                }

                // The first success after a ping failure clears that flag and logs, once, that the
                // connection was restored.
                if (lgRetorno == GeneralReturns.Success)
                {
                    if (ControleErro.ibOcorreuErroPing)
                    {
                        ControleErro.ibOcorreuErroPing = false;
                        iGravaLog.gravarLog("Conexão restabelecida com sucesso.", 1, 0);
                    }
                }
            }
            else
            {
                // On a network failure the result comes from
                // trataMensagemErroNaoVerificaTentativas.
                lgRetorno = trataMensagemErroNaoVerificaTentativas("Problema durante a requisição.");
            }

            return lgRetorno;
        }

        /// <summary>
        /// Line breaks and tabs are removed and ajustaCaracteres is applied, so the body must not
        /// depend on those characters. The POST is sent as UTF-8 form data expecting XML. Any
        /// exception sets the internet-error flag and returns "".
        /// </summary>
        public override string getRequisicao(string asUrl, string asPost, bool abMostrarMsg = true, bool abLogin = false)
        {
            asPost = asPost.Replace("\n", "");
            asPost = asPost.Replace("\r", "");
            asPost = asPost.Replace("\t", "");
            asPost = this.ajustaCaracteres(asPost);

            RequisicaoRESTFul lrReq;
            RequisicaoRESTFulResposta lrResp;
            string lsResposta;
            DateTime ldtInicialRequisicao = DateTime.Now;

            try
            {
                // The session id is added as a ";jsessionid=" path parameter only for non-login
                // calls with a non-empty session.
                if (!abLogin && DadosSessao.isSessionIDMigracao != null && !DadosSessao.isSessionIDMigracao.Equals(""))
                {
                    asUrl += ";jsessionid=" + DadosSessao.isSessionIDMigracao;
                }

                lrReq = new RequisicaoRESTFul(asUrl, RequisicaoRESTFul.EMethod.POST);

                lrReq.Accept = "application/xml";
                lrReq.ContentType = "application/x-www-form-urlencoded";
                lrReq.PostData = asPost;
                lrReq.EncodingPost = System.Text.Encoding.UTF8.BodyName;
                lrReq.UserAgent = "ContabilAgente/9.21";
                lrReq.SeparadorParametros = "?";
                lrResp = lrReq.ExecutaRequisicao("");
                lsResposta = lrResp.Conteudo;

                ControleErro.ibOcorreuErroInternet = false;
            }
            catch (Exception lEx)
            {
                ControleErro.ibOcorreuErroInternet = true;
                lsResposta = "";
                this.iGravaLog.gravarLog("Erro realizando requisição : " + lEx.Message, (int)WriteLogConstants.RegistraLog,
                    (short)TipoLogOperacao.Gravacao);
            }

            // With abMostrarMsg set, requests slower than 3 seconds log their duration. For
            // example, 4.5 s logs "00:00:04.5000000".
            if (abMostrarMsg)
            {
                DateTime ldt = DateTime.Now;
                TimeSpan lts = ldt - ldtInicialRequisicao;

                if (lts.TotalSeconds > 3)
                {
                    this.iGravaLog.gravarLog("Tempo de execução requisicao web " + (ldt - ldtInicialRequisicao).ToString(), 
                        (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                }
            }

            return lsResposta;
        }
    }
}
