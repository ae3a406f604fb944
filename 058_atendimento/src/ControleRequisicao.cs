/*
 * Sends XML documents to a remote server as HTTP form posts and turns the server's XML replies
 * into GeneralReturns results for the caller. efetuarLogin picks a login path by destination. For
 * DestinationType.DorleVex, efetuarLoginAtendimento posts the stored credentials and keeps the
 * returned session id in DadosSessao; the posts made by realizarRequisicao then carry that id in
 * the body and in the URL. enviarXml first waits in aguardarLogin while a login is running, then
 * realizarRequisicao posts through getRequisicao and reads the reply's code, message and protocol
 * with the get* helpers. Session and error state sit in fields of DadosSessao and ControleErro
 * that later calls read back, so flags set in one method steer the next. When the server reports a
 * lost session, realizarRequisicao logs in again and resends.
 */
using atendimento.Controle;
using atendimento.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace atendimento
{
    /// <summary>
    /// Rotina que realiza as requisições web referentes ao produto Domínio Atendimento
    /// </summary>
    public class ControleRequisicao : ControleRequisicaoBase
    {
        /// <summary>
        /// Dois minutos em milisegundos
        /// </summary>
        private const int DOIS_MINUTOS = 120000;

        /// <summary>
        /// Número retornado no caso de Falha de Autenticação
        /// </summary>
        public const Int64 LOGIN_FALHA_AUTENTICACAO = -4;

        /// <summary>
        /// Receives this object's iConexao and iDadosAcao in realizarRequisicao just before any
        /// insereAviso call there. defineServidorDorleVex also calls its isAtendimentoOnvio to
        /// decide whether to log the chosen URL.
        /// </summary>
        public InteracaoBanco iInteracaoBanco = new InteracaoBanco();

        /// <summary>
        /// Must be assigned before efetuarLoginIntegra or enviarXmlIntegra run, because both
        /// dereference it without a null check.
        /// </summary>
        public Integra iIntegra { get; set; }

        public Solbenor.Solbenor iOnvio { get; set; }

        /// <summary>
        /// Efetua o login no Dominio de acordo com o destino especificado
        /// </summary>
        /// <param name="ai_tipo_destino"></param>
        /// <param name="abRefazerLogin"></param>
        public override bool efetuarLogin(DestinationType ai_tipo_destino, bool abRefazerLogin = false)
        {
            bool lbRetorno = false;

            // Each destination has its own login path; a destination not listed falls to default
            // and returns false.
            switch (ai_tipo_destino)
            {
                case DestinationType.DorleVex:
                    // For DorleVex a login request is sent only while
                    // ControleErro.ibOcorreuErroLogin is set. With the flag clear this returns
                    // false without contacting the server, so a caller that needs a new session
                    // sets the flag first.
                    if (ControleErro.ibOcorreuErroLogin)
                        lbRetorno = efetuarLoginAtendimento();
                    break;
                case DestinationType.Integra:
                    lbRetorno = efetuarLoginIntegra();
                    break;
                case DestinationType.Garvelia:
                    // Garvelia needs no login request. The error flag is cleared and the login is
                    // always reported as successful.
                    ControleErro.ibOcorreuErroLogin = false;
                    lbRetorno = true;
                    break;
                case DestinationType.AtendimentoOnvio:
                case DestinationType.OnvioViaOperations:
                    // AtendimentoOnvio and OnvioViaOperations use the base-class login, which is
                    // the only branch that receives abRefazerLogin.
                    lbRetorno = base.efetuarLogin(ai_tipo_destino, abRefazerLogin);
                    break;
                default:
                    break;
            }

            return lbRetorno;
        }

        /// <summary>
        /// Efetua o login no Domínio Atendimento
        /// </summary>
        /// <returns></returns>
        public virtual bool efetuarLoginAtendimento()
        {
            bool lbRetorno = false;
            root lc_retorno;
            string ls_post;
            string ls_xml = "";
            // Holds the value written to the concurrency table: it stays empty when no server
            // reply is parsed, becomes "1" after a successful login and "-1" after a rejected
            // login or when the stored credentials are already marked invalid.
            string lsQueryAtualizaConcorrenciaFinal = "";
            // DadosSessao.ibRealizandoLogin acts as the in-progress marker: if it is already set,
            // this call does nothing and returns false, and aguardarLogin lets senders wait until
            // it is cleared.
            if (!DadosSessao.ibRealizandoLogin)
            {
                // The error flag is cleared before the attempt and set again only on the failure
                // paths, so an attempt that ends in an exception leaves it clear.
                ControleErro.ibOcorreuErroLogin = false;
                DadosSessao.ibRealizandoLogin = true;
                // Runs before DadosSessao.ibLoginGerenteValido, isUsuario and isSenha are read
                // below.
                ControleLogin.carregarUsuarioSenhaDA(iConexao);
                try
                {
                    if (iControleStatusGrupo != null)
                        iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.ConnectingDorleVex);

                    // When the stored credentials are marked invalid, for example by
                    // marcarUsuarioErroLogin, no request is sent: the login fails with the error
                    // flag set and a wait time of 30.
                    if (DadosSessao.ibLoginGerenteValido)
                    {
                        // User and password pass through codificaValorPost, so a '&', '+' or '%'
                        // inside them stays part of the value instead of splitting the form
                        // fields. Serial number and version are appended as they are.
                        ls_post = "ps_username=" + codificaValorPost(DadosSessao.isUsuario)
                                    + "&ps_password=" + codificaValorPost(DadosSessao.isSenha)
                                    + "&ps_serie=" + DadosSessao.isNumeroSerie
                                    + "&ps_versao=" + DadosSessao.isVersaoBanco;
                        // abMostrarMsg is false, so slow login requests are not timed or logged.
                        // abLogin is true, so no old session id is appended to the URL.
                        ls_xml = getRequisicao(DadosSessao.isUrlAtendimento, ls_post, false, true);

                        // Realiza a conversão da string com as informações de retorno
                        // para uma classe XmlSerializer
                        if (!ControleErro.ibOcorreuErroInternet)
                        {
                            XmlSerializer lxs_reader = new XmlSerializer(typeof(root));
                            // The reply is turned back into bytes with Encoding.Default, the same
                            // encoding getRequisicao uses to read the response. A reply with no
                            // items makes Items[0] throw, and the catch below only logs it.
                            lc_retorno = (root)lxs_reader.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(ls_xml)));
                            // Code "0" means success. The id of the first sessao element becomes
                            // the session id used by every later request.
                            if (lc_retorno.Items[0].numero == "0")
                            {
                                DadosSessao.isSessionID = lc_retorno.Items[0].sessao[0].id;
                                lbRetorno = true;
                                iGravaLog.gravarLog("Login realizado com sucesso.", 1);
                                // ilTempoEsperaMono is set to 60 after a success and to 30 on each
                                // failure path of this method.
                                DadosSessao.ilTempoEsperaMono = 60;
                                lsQueryAtualizaConcorrenciaFinal = lsQueryAtualizaConcorrenciaFinal + 1.ToString();
                            }
                            else
                            {
                                //caso o erro seja de login, marca o usuario como inválido 
                                if (lc_retorno.Items[0].numero == LOGIN_FALHA_AUTENTICACAO.ToString())
                                {
                                    // Other error codes skip this step but still set the login
                                    // error flag below, so a later attempt can be made with the
                                    // same credentials.
                                    marcarUsuarioErroLogin();
                                }
                                ControleErro.ibOcorreuErroLogin = true;
                                ControleErro.isErroLogin = lc_retorno.Items[0].mensagem;
                                iGravaLog.gravarLog("Erro realizando login: " + lc_retorno.Items[0].mensagem, 1);
                                DadosSessao.ilTempoEsperaMono = 30;
                                lsQueryAtualizaConcorrenciaFinal = lsQueryAtualizaConcorrenciaFinal + (-1).ToString();
                            }
                        }
                        else
                        {
                            // A transport failure leaves the concurrency string empty, so the
                            // concurrency table is not updated for this attempt, and the error
                            // flag stays clear.
                            iGravaLog.gravarLog("Problema durante a requisição login.", 1, 2);
                            DadosSessao.ilTempoEsperaMono = 30;
                        }
                    }
                    else
                    {
                        ControleErro.ibOcorreuErroLogin = true;
                        DadosSessao.ilTempoEsperaMono = 30;
                        lsQueryAtualizaConcorrenciaFinal = lsQueryAtualizaConcorrenciaFinal + (-1).ToString();
                    }

                }
                catch (Exception ex)
                {
                    // Exceptions, such as a reply that is not valid XML, are only logged, and the
                    // method returns false.
                    iGravaLog.gravarLog(ex.Message + " login ", 1);
                }
                finally
                {
                    // The finally block always puts the group status back to Started and clears
                    // ibRealizandoLogin, so senders waiting in aguardarLogin are released even
                    // after an exception.
                    if (iControleStatusGrupo != null)
                        iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);

                    try
                    {
                        // Any exception from the concurrency update is swallowed, so the
                        // in-progress flag below is still cleared.
                        if (lsQueryAtualizaConcorrenciaFinal != "")
                        {
                            ControleConcorrencia lConcorrencia = new ControleConcorrencia(iConexao);
                            lConcorrencia.atualizaTabelaConcorrencia(4, lsQueryAtualizaConcorrenciaFinal, "");
                        }
                    }
                    catch
                    {
                    }

                    DadosSessao.ibRealizandoLogin = false;
                }
            }
            return lbRetorno;
        }

        /// <summary>
        /// Realiza a conexão com o servidor Domínio Integra
        /// </summary>
        /// <returns></returns>
        public virtual bool efetuarLoginIntegra()
        {
            bool lbRetorno = false;
            // The log writer is handed to iIntegra before the login so its messages go to the same
            // log. The fixed-table configuration XML is sent only after a successful login.
            iIntegra.iGravaLog = iGravaLog;
            lbRetorno = iIntegra.efetuaLoginIntegra();

            if (lbRetorno)
            {
                iIntegra.enviaXMLConfiguracaoTabelasFixas();
            }

            return lbRetorno;
        }

        /// <summary>
        /// Polls until efetuarLoginAtendimento clears ibRealizandoLogin in its finally block,
        /// reporting WaitingLogin on each round. If no login is running, it returns at once without
        /// sleeping.
        /// </summary>
        public virtual void aguardarLogin()
        {
            while (DadosSessao.ibRealizandoLogin)
            {
                if (iControleStatusGrupo != null)
                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WaitingLogin);

                if (ControleErro.ibOcorreuErroLogin)
                {
                    Random lrRandom = new Random();
                    // After a failed login the wait per round is random, from 60 to 179 seconds
                    // because Random.Next excludes its upper bound; a value of 95 sleeps 95000 ms.
                    // Otherwise each round sleeps 5 seconds.
                    int liRandom = lrRandom.Next(60, 180);
                    Thread.Sleep(liRandom * 1000);
                }
                else
                {
                    Thread.Sleep(5000);
                }
            }
        }

        /// <summary>
        /// Overload for callers that do not need the detailed XmlReturns code; that code is
        /// discarded.
        /// </summary>
        public GeneralReturns enviarXml(string asXml, out string asRetorno)
        {
            XmlReturns loXmlRetorno;
            return enviarXml(asXml, out asRetorno, out loXmlRetorno);
        }

        /// <summary>
        /// Waits for any running login, sets the group status to Started, then posts.
        /// iControleStatusGrupo is used here without a null check, so it must be set before any
        /// document is sent.
        /// </summary>
        public GeneralReturns enviarXml(string asXml, out string asRetorno, out XmlReturns alRetorno)
        {
            GeneralReturns lbRetorno = GeneralReturns.Error;

            aguardarLogin();

            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);

            lbRetorno = realizarRequisicao(asXml, out asRetorno, out alRetorno);

            return lbRetorno;
        }

        /// <summary>
        /// Integra documents skip aguardarLogin and realizarRequisicao and go straight to iIntegra.
        /// </summary>
        public GeneralReturns enviarXmlIntegra(string as_xml)
        {
            return iIntegra.enviaXMLDados(as_xml);
        }

        /// <summary>
        /// Returns the mensagem of the first reply item. An unparsable reply or one with no items
        /// is logged and gives an empty string.
        /// </summary>
        protected string getTextoRetorno(string asRetorno)
        {
            String lsRetorno = "";
            try
            {
                XmlSerializer lxs_reader = new XmlSerializer(typeof(root));
                root lc_retorno = (root)lxs_reader.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(asRetorno)));
                lsRetorno = lc_retorno.Items[0].mensagem;
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("getTextoRetorno:" + ex.Message, 1);
            }
            return lsRetorno;
        }

        /// <summary>
        /// Maps the first item's numero to XmlReturns through UtilXmlReturns.TryParse, with
        /// XmlReturns.Error as its fallback. Unparsable XML or a non-numeric number throws, is
        /// logged together with the raw reply, and also gives Error.
        /// </summary>
        protected XmlReturns getRetorno(string asRetorno)
        {
            XmlReturns loCodigoRetorno = XmlReturns.Error;

            try
            {
                XmlSerializer lxs_reader = new XmlSerializer(typeof(root));
                root lc_retorno = (root)lxs_reader.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(asRetorno)));

                loCodigoRetorno = UtilXmlReturns.TryParse(Convert.ToInt64(lc_retorno.Items[0].numero), XmlReturns.Error);
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog(ex.Message + " \r\n getRetorno \r\n" + asRetorno, 1);
            }

            return loCodigoRetorno;
        }

        /// <summary>
        /// Reads root/retorno/protocolo with XmlDocument instead of the serializer. An absent
        /// protocolo node gives 0. A missing root or retorno element makes SelectSingleNode return
        /// null, so the next call throws; that error, like non-numeric text, is logged and also
        /// gives 0.
        /// </summary>
        protected Int64 getProtocolo(string asRetorno)
        {
            Int64 llProtocolo = 0;

            try
            {
                XmlDocument lxmlDoc = new XmlDocument();
                lxmlDoc.LoadXml(asRetorno);

                XmlNode loTextNode;
                loTextNode = lxmlDoc.SelectSingleNode("root").SelectSingleNode("retorno").SelectSingleNode("protocolo");
                if (loTextNode != null)
                {
                    llProtocolo = Convert.ToInt64(loTextNode.InnerText);
                }
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog(ex.Message + " \r\n getProtocolo \r\n" + asRetorno, 1);
            }

            return llProtocolo;
        }

        /// <summary>
        /// Posts one XML document under the current session and turns the reply code into a
        /// GeneralReturns result, recording side effects on iDadosAcao (error text, protocol) and
        /// in the warning table. asRetorno always holds the raw reply. alCodigoRetorno stays
        /// RequestOk unless the default branch sets the real code or a retry after a new login
        /// replaces it.
        /// </summary>
        protected virtual GeneralReturns realizarRequisicao(string asXml, out string asRetorno, out XmlReturns alCodigoRetorno)
        {
            //post contendo sessao para autenticacao
            string ls_post = "ps_sessao=" + DadosSessao.isSessionID + "&ps_xml=";
            string ls_retorno = "";
            string loMensagemRetorno = "";
            XmlReturns loXmlRetorno;
            GeneralReturns lbRetornoRequisicao = GeneralReturns.Error;

            // Only the XML value is escaped with codificaValorPost; the session id is concatenated
            // as it is. Because abLogin defaults to false, getRequisicao also appends the id to
            // the URL as jsessionid.
            ls_retorno = getRequisicao(DadosSessao.isUrlAtendimento, ls_post + codificaValorPost(asXml));
            asRetorno = ls_retorno;
            alCodigoRetorno = XmlReturns.RequestOk;
            // After a transport failure the empty reply is not parsed. The request ends with
            // AbortRequestDontVerifyRetry and a fixed message is stored as the action's error.
            if (!ControleErro.ibOcorreuErroInternet)
            {
                // These assignments must come before any insereAviso call below, so the warning is
                // written with the current connection and action.
                iInteracaoBanco.iConexao = iConexao;
                iInteracaoBanco.iDadosAcao = iDadosAcao;

                // Both helpers fall back to Error and an empty text on an unparsable reply, so
                // such a reply goes to the default branch.
                loXmlRetorno = getRetorno(ls_retorno);

                loMensagemRetorno = getMensagemRetorno(ls_retorno);

                // Results by code: the two warning codes give Warning, RequestOk gives Success,
                // and not-found codes for deletions count as Success. Server-side failures give
                // AbortRequest. Unavailable-server codes give AbortRequestDontVerifyRetry.
                // EmployeeNotFound for other actions gives None, and the remaining codes keep
                // Error.
                switch (loXmlRetorno)
                {
                    case XmlReturns.WarningResendInformation:
                        // Both warning codes store a warning for the DorleVex destination and log
                        // the XML that was sent; they differ only in WarningType.
                        iInteracaoBanco.insereAviso(DestinationType.DorleVex, WarningType.ResendInformation, false, "", true);
                        lbRetornoRequisicao = GeneralReturns.Warning;
                        iGravaLog.gravarLog("Aviso gerado ao enviar documento : \n Xml enviado: " + asXml, 1);
                        break;
                    case XmlReturns.WarningOnly:
                        iInteracaoBanco.insereAviso(DestinationType.DorleVex, WarningType.OnlyWarning, false, "", true);
                        lbRetornoRequisicao = GeneralReturns.Warning;
                        iGravaLog.gravarLog("Aviso gerado ao enviar documento : \n Xml enviado: " + asXml, 1);
                        break;
                    case XmlReturns.RequestOk:
                        iGravaLog.gravarLog("Xml enviado : " + asXml + " \n Retorno com sucesso : " + ls_retorno, 1);
                        iDadosAcao.ilSequencialGrupoRecebimento = getProtocolo(ls_retorno);
                        lbRetornoRequisicao = GeneralReturns.Success;
                        // When the reply has no protocol, entrada is 0: the result is still
                        // Success, but the last received protocol and the group's protocol are
                        // left unchanged.
                        Int64 entrada = 0;
                        try
                        {
                            entrada = getProtocolo(ls_retorno);
                        }
                        catch
                        {

                        }
                        iDadosAcao.ilSequencialGrupoRecebimento = entrada;
                        if (entrada != 0)
                        {
                            iDadosAcao.ilUltimoProtocoloRecebido = entrada;
                            iControleStatusGrupo.atualizaProtocoloGrupo(entrada);
                        }

                        break;
                    case XmlReturns.EmployeeNotFound:
                        // A missing employee counts as success for Delete or Deactivate. For any
                        // other action the result is None, and no error text is set.
                        if (iDadosAcao.ilAcao == ActionType.Delete || iDadosAcao.ilAcao == ActionType.Deactivate)
                        {
                            lbRetornoRequisicao = GeneralReturns.Success;
                            iGravaLog.gravarLog("Registro no DA já excluído: " + ls_retorno + " \n Retorno: " + getTextoRetorno(ls_retorno) + " \n Xml enviado: " + asXml, 1);
                        }
                        else
                        {
                            lbRetornoRequisicao = GeneralReturns.None;
                        }
                        break;
                    case XmlReturns.OfflineDA:
                        // Both unavailable-server codes give the same result as a transport
                        // failure, each with its own fixed message.
                        lbRetornoRequisicao = trataMensagemErroNaoVerificaTentativas(@"Servidor do Domínio Atendimento indisponível.");
                        break;

                    case XmlReturns.OfflineDAProcess:
                        lbRetornoRequisicao = trataMensagemErroNaoVerificaTentativas(@"Servidor de dados do Processos indisponível.");
                        break;

                    case XmlReturns.LoginNotAuthSession:
                    case XmlReturns.LoginSessionNotFound:
                        // The error flag must be set before calling efetuarLogin. Otherwise the
                        // DorleVex branch skips the login and returns false, and the
                        // request is aborted.
                        ControleErro.ibOcorreuErroLogin = true;
                        // After a successful new login the same XML is sent again through a
                        // recursive call, whose reply, code and result replace those of this call.
                        if (efetuarLogin(DestinationType.DorleVex))
                        {
                            lbRetornoRequisicao = realizarRequisicao(asXml, out asRetorno, out alCodigoRetorno);
                        }
                        else
                        {
                            lbRetornoRequisicao = GeneralReturns.AbortRequest;
                            iDadosAcao.isErro = "Sessão de login não autenticada";
                        }
                        break;

                    case XmlReturns.CompanyNotFound:
                        // When verificaDeveEnviarInclusaoEmpresa approves, CompanyNotFound is
                        // returned so the company inclusion can be generated, as the log text
                        // says. Otherwise the server message becomes the action's error and the
                        // result stays Error.
                        if (verificaDeveEnviarInclusaoEmpresa(iDadosAcao))
                        {
                            iGravaLog.gravarLog("Empresa não encontrada, será gerada uma ação de inclusão para a empresa \n Xml enviado: " + asXml, 1);
                            lbRetornoRequisicao = GeneralReturns.CompanyNotFound;
                        }
                        else
                        {
                            iDadosAcao.isErro = loMensagemRetorno;
                            iGravaLog.gravarLog(loMensagemRetorno + "Xml que apresentou erro : " + asXml, 1);
                        }
                        break;

                    case XmlReturns.CompanyExistsOnDA:
                        // The record is not resent here; CompanyExistsOnDA is passed back, and the
                        // log says a new code will be generated first.
                        lbRetornoRequisicao = GeneralReturns.CompanyExistsOnDA;
                        iGravaLog.gravarLog("Empresa já existente no DA, o registro será enviado após gerar novo código  \n Xml enviado: " + asXml, 1);
                        break;

                    case XmlReturns.CompanyAlterationNotFound:
                        // Only EmpresaFolha and EmpresaProcessos records return
                        // CompanyAlterationNotFound. For any other table this case leaves the
                        // result at Error, with no error text and no log entry.
                        if (iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpresaFolha || iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpresaProcessos)
                        {
                            lbRetornoRequisicao = GeneralReturns.CompanyAlterationNotFound;
                            iGravaLog.gravarLog("Alteração de empresa que não existe no DA, o registro será enviado como inclusão  \n Xml enviado: " + asXml, 1);
                        }

                        break;

                    default:
                        // In the Publications group every code not listed above becomes a warning
                        // built from the server message. The break inside this block leaves the
                        // switch at once, so the protocol and alCodigoRetorno assignments at the
                        // end of default are skipped.
                        if (iDadosAcao.iDadosTabela.iExecutionGroup.Equals(ExecutionGroup.Publications))
                        {
                            iInteracaoBanco.insereAviso(DestinationType.DorleVex, WarningType.GeneratedFromError, true, getMensagemRetorno(ls_retorno), true);

                            lbRetornoRequisicao = GeneralReturns.Warning;
                            iGravaLog.gravarLog("Aviso de erro gerado ao enviar documento : \n Xml enviado: " + asXml, 1);
                            break;
                        }
                        else
                        {
                            // RegistryNotFoundOnDA and RegistryNotFound count as success only for
                            // Delete, while EmployeeNotFound above also accepts Deactivate.
                            if ((loXmlRetorno == XmlReturns.RegistryNotFoundOnDA || loXmlRetorno == XmlReturns.RegistryNotFound) && iDadosAcao.ilAcao == ActionType.Delete)
                            {
                                lbRetornoRequisicao = GeneralReturns.Success;
                                iGravaLog.gravarLog("Registro no DA já excluído: " + ls_retorno + " \n Retorno: " + getTextoRetorno(ls_retorno) + " \n Xml enviado: " + asXml, 1);
                            }
                            else if (loXmlRetorno == XmlReturns.UnexpectedFailedDA || loXmlRetorno == XmlReturns.DAFailed || loXmlRetorno == XmlReturns.UnexpectedFailedOnSaveDA || loXmlRetorno == XmlReturns.CriticalErroDA)
                            {
                                // These four server-failure codes give AbortRequest, and the
                                // server message is kept as the action's error; the log text says
                                // the record will be sent again.
                                lbRetornoRequisicao = GeneralReturns.AbortRequest;
                                iDadosAcao.isErro = loMensagemRetorno;
                                iGravaLog.gravarLog("Falha ao receber o registro no DA, o registro será reenviado: " + ls_retorno + " \n Retorno: " + getTextoRetorno(ls_retorno) + " \n Xml enviado: " + asXml, 1);
                            }
                            else
                            {
                                // Any other code marks the group WithError. When the reply yields
                                // no message, a fixed text is stored instead, so isErro is never
                                // left empty on this path.
                                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);
                                if (loMensagemRetorno.Equals(""))
                                {
                                    iGravaLog.gravarLog("Problema de requisição ao obter retorno do XML", 2);
                                    iDadosAcao.isErro = @"Problema de requisição ao obter retorno do XML";
                                    iGravaLog.gravarLog("Erro Xml Retorno: " + ls_retorno + " \n Erro realizando requisição : " + "Problema de requisição ao obter retorno do XML" + " \n Xml que apresentou erro : " + asXml, 1);
                                }
                                else
                                {
                                    iGravaLog.gravarLog(loMensagemRetorno, 2);
                                    iDadosAcao.isErro = loMensagemRetorno;
                                    iGravaLog.gravarLog("Erro Xml Retorno: " + ls_retorno + " \n Erro realizando requisição : " + getTextoRetorno(ls_retorno) + " \n Xml que apresentou erro : " + asXml, 1);
                                }
                            }
                        }

                        // Outside Publications, the reply's protocol (0 if absent) and the real
                        // code are passed back for every code handled by default.
                        iDadosAcao.ilSequencialGrupoRecebimento = getProtocolo(ls_retorno);
                        alCodigoRetorno = loXmlRetorno;
                        break;
                }

                // A Warning or Success after an earlier ping failure clears
                // ControleErro.ibOcorreuErroPing and logs that the connection is back. On the
                // session-retry path the inner call runs this check first.
                if ((lbRetornoRequisicao == GeneralReturns.Warning || lbRetornoRequisicao == GeneralReturns.Success) && ControleErro.ibOcorreuErroPing)
                {
                    ControleErro.ibOcorreuErroPing = false;
                    iGravaLog.gravarLog("Conexão restabelecida com sucesso.", 1);
                }
            }
            else
            {
                lbRetornoRequisicao = trataMensagemErroNaoVerificaTentativas(@"Problema durante a requisição.");
            }

            return lbRetornoRequisicao;
        }

        /// <summary>
        /// Parses the reply the same way as getTextoRetorno; only the log text differs, and here it
        /// includes the raw reply.
        /// </summary>
        protected string getMensagemRetorno(string asRetorno)
        {
            String lsMensagemRetorno = "";

            try
            {
                XmlSerializer lxs_reader = new XmlSerializer(typeof(root));
                root lc_retorno = (root)lxs_reader.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(asRetorno)));
                lsMensagemRetorno = lc_retorno.Items[0].mensagem;

            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog(ex.Message + " \r\n getMensagemRetorno \r\n" + asRetorno, 1);
            }

            return lsMensagemRetorno;
        }

        /// <summary>
        /// Envia a requisição web
        /// </summary>
        /// <param name="asUrl">Endereço que receberá o post</param>
        /// <param name="asPost">Conteúdo que será enviado</param>
        /// <returns></returns>
        public virtual string getRequisicao(string asUrl, string asPost, bool abMostrarMsg = true, bool abLogin = false)
        {
            //Inserida função para corrigir o erro 24
            asPost = asPost.Replace("\n", "");
            asPost = asPost.Replace("\r", "");
            asPost = asPost.Replace("\t", "");

            // Newlines, carriage returns and tabs are removed from the whole post before sending,
            // including inside the XML value. ajustaCaracteres then turns the listed accented
            // letters into percent codes.
            asPost = ajustaCaracteres(asPost);

            String lsRetorno;
            // The body is encoded as ASCII, so a character that ajustaCaracteres left outside
            // ASCII is sent as '?'. ContentLength is taken from this byte array.
            Byte[] lbBytes = System.Text.Encoding.ASCII.GetBytes (asPost);
            // The timing covers failed requests as well; with abMostrarMsg true, calls longer than
            // 3 seconds are logged with their duration.
            DateTime ldInicio = DateTime.Now;
            try
            {
                // ServicePointManager.Expect100Continue is a process-wide setting: after this
                // line, no request in the process waits for a 100-continue reply before sending
                // its body.
                System.Net.ServicePointManager.Expect100Continue = false;

                // Once a session exists, every non-login request gets ;jsessionid= plus the id
                // appended to its URL; login requests never do.
                if ( ! abLogin && DadosSessao.isSessionID != null && ! DadosSessao.isSessionID.Equals ( "" ) )
                {
                    asUrl = asUrl + ";jsessionid=" + DadosSessao.isSessionID;
                }

                HttpWebRequest hwrHttpWebRequest = (HttpWebRequest)WebRequest.Create(asUrl);
                hwrHttpWebRequest.MaximumAutomaticRedirections = 4;
                hwrHttpWebRequest.MaximumResponseHeadersLength = 4;
                // DOIS_MINUTOS is 120000 ms, the time limit for getting the response.
                hwrHttpWebRequest.Timeout = DOIS_MINUTOS;

                // With a proxy configured, a new WebProxy with the stored credentials is built for
                // each request from DadosProxy.
                if (DadosProxy.ibUtilizaProxy)
                {
                    WebProxy wpProxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                    wpProxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                    hwrHttpWebRequest.Proxy = wpProxy;
                }

                hwrHttpWebRequest.ContentLength = lbBytes.Length;
                hwrHttpWebRequest.Method = "POST";
                hwrHttpWebRequest.ContentType = "application/x-www-form-urlencoded";

                // CRIA O STREAM QUE IRÁ GUARDAR OS DADOS
                System.IO.Stream stream_post = hwrHttpWebRequest.GetRequestStream();

                // ENVIA OS DADOS
                stream_post.Write(lbBytes, 0, lbBytes.Length);
                stream_post.Close();

                // CRIA OBJETO QUE RECEBERÁ RESPOSTA
                HttpWebResponse hwrWebResponse = (HttpWebResponse)hwrHttpWebRequest.GetResponse();

                // CRIA STREAM COM A RESPOSTA
                System.IO.Stream stream_receive = hwrWebResponse.GetResponseStream();

                // The response text is decoded with Encoding.Default, and the get* helpers turn it
                // back into bytes with the same encoding before parsing the XML.
                Encoding encode = System.Text.Encoding.Default;

                // CRIA STREAM PARA LER A RESPOSTA
                using (System.IO.StreamReader recebeStream = new System.IO.StreamReader(stream_receive, encode))
                {
                    // RECEBEU O RETORNO DO WEB SERVICE
                    lsRetorno = recebeStream.ReadToEnd().ToString();
                    hwrWebResponse.Close();
                    recebeStream.Close();
                    stream_receive.Close();
                }
                // ibOcorreuErroInternet describes only the latest request: it is cleared after any
                // response is read and set on any exception. Callers check it right after this
                // method returns.
                ControleErro.ibOcorreuErroInternet = false;
            }
            catch (Exception ex)
            {
                // Any failure, including an HTTP error status, which GetResponse raises as a
                // WebException, gives an empty string.
                ControleErro.ibOcorreuErroInternet = true;
                lsRetorno = "";
                iGravaLog.gravarLog("Erro realizando requisição : " + ex.Message, 2);
            }

            if (abMostrarMsg)
            {
                DateTime ldFinal = DateTime.Now;
                TimeSpan loTempo = ldFinal - ldInicio;

                if (loTempo.TotalSeconds > 3)
                {
                    iGravaLog.gravarLog("Tempo de execução requisicao web " + (ldFinal - ldInicio).ToString(), 1);
                }
            }

            return lsRetorno;
        }

        /// <summary>
        /// Replaces each listed accented letter with a %XX code, for example 'ç' becomes %E7 and
        /// 'Ç' becomes %C7. Letters not in the list stay as they are and later become '?' when
        /// getRequisicao encodes the body as ASCII.
        /// </summary>
        protected virtual string ajustaCaracteres(String asPost)
        {
            String lsRetorno = "";
            lsRetorno = asPost;

            // Evitar que informações se percam na passagem pelo WebService
            lsRetorno = lsRetorno.Replace("à", "%E0");
            lsRetorno = lsRetorno.Replace("á", "%E1");
            lsRetorno = lsRetorno.Replace("â", "%E2");
            lsRetorno = lsRetorno.Replace("ã", "%E3");
            lsRetorno = lsRetorno.Replace("é", "%E9");
            lsRetorno = lsRetorno.Replace("è", "%E8");
            lsRetorno = lsRetorno.Replace("í", "%ED");
            lsRetorno = lsRetorno.Replace("ì", "%EC");
            lsRetorno = lsRetorno.Replace("ó", "%F3");
            lsRetorno = lsRetorno.Replace("ò", "%F2");
            lsRetorno = lsRetorno.Replace("ô", "%F4");
            lsRetorno = lsRetorno.Replace("õ", "%F5");
            lsRetorno = lsRetorno.Replace("ú", "%FA");
            lsRetorno = lsRetorno.Replace("ù", "%F9");
            lsRetorno = lsRetorno.Replace("û", "%FB");
            lsRetorno = lsRetorno.Replace("Á", "%C1");
            lsRetorno = lsRetorno.Replace("À", "%C0");
            lsRetorno = lsRetorno.Replace("Â", "%C2");
            lsRetorno = lsRetorno.Replace("Ã", "%C3");
            lsRetorno = lsRetorno.Replace("É", "%C9");
            lsRetorno = lsRetorno.Replace("È", "%C8");
            lsRetorno = lsRetorno.Replace("Í", "%CD");
            lsRetorno = lsRetorno.Replace("Ì", "%CC");
            lsRetorno = lsRetorno.Replace("Ó", "%D3");
            lsRetorno = lsRetorno.Replace("Ò", "%D2");
            lsRetorno = lsRetorno.Replace("Ô", "%D4");
            lsRetorno = lsRetorno.Replace("Õ", "%D5");
            lsRetorno = lsRetorno.Replace("Ú", "%DA");
            lsRetorno = lsRetorno.Replace("Ù", "%D9");
            lsRetorno = lsRetorno.Replace("ç", "%E7");
            lsRetorno = lsRetorno.Replace("Ç", "%C7");
            lsRetorno = lsRetorno.Replace("ê", "%EA");
            lsRetorno = lsRetorno.Replace("Ê", "%CA");

            return lsRetorno;
        }

        /// <summary>
        /// Escapes only '%', '&amp;' and '+'. '%' is replaced first, so the codes added for the
        /// other two are not escaped again: "a&amp;b%" becomes "a&amp;b%25" and then "a%26b%25".
        /// Null is returned unchanged. Because this runs before getRequisicao calls
        /// ajustaCaracteres, the %XX codes added there are not turned into %25.
        /// </summary>
        public static string codificaValorPost(string asValor)
        {
            if (asValor == null)
                return asValor;
            return asValor.Replace("%", "%25").Replace("&", "%26").Replace("+", "%2B");
        }

        /// <summary>
        /// Logs the message, stores it as the action's error and returns
        /// AbortRequestDontVerifyRetry. It is used for the unavailable-server codes and for
        /// transport failures.
        /// </summary>
        public GeneralReturns trataMensagemErroNaoVerificaTentativas(string as_mensagem)
        {
            string lsRetorno = as_mensagem;
            iGravaLog.gravarLog(lsRetorno, 1);
            iDadosAcao.isErro = lsRetorno;
            return GeneralReturns.AbortRequestDontVerifyRetry;

        }

        /// <summary>
        /// True only in the Payroll group for Empregados, Afastamentos, Dependente, Jornadas,
        /// Parametros, Servicos and Cargos. The company tables themselves and every other group
        /// give false, so realizarRequisicao treats CompanyNotFound for them as an error.
        /// </summary>
        public bool verificaDeveEnviarInclusaoEmpresa(DadosAcao aDadosAcao)
        {
            bool lbRetorno = false;
            List<TransferTables> lcTabelasEmpresa = new List<TransferTables>();
            TransferTables loTabela = aDadosAcao.iDadosTabela.iTransferTables;
            ExecutionGroup loGrupo = aDadosAcao.iDadosTabela.iExecutionGroup;

            if (loGrupo == ExecutionGroup.Payroll)
            {
                TransferTables[] cTabelasEmpresa;
                cTabelasEmpresa = new TransferTables[] { TransferTables.EmpresaProcessos, TransferTables.EmpresaFolha };
                lcTabelasEmpresa.AddRange(cTabelasEmpresa);
                if (!lcTabelasEmpresa.Contains(loTabela))
                {
                    lcTabelasEmpresa.Clear();
                    cTabelasEmpresa = new TransferTables[] { TransferTables.Empregados, TransferTables.Afastamentos, TransferTables.Dependente, TransferTables.Jornadas, TransferTables.Parametros, TransferTables.Servicos, TransferTables.Cargos };
                    lcTabelasEmpresa.AddRange(cTabelasEmpresa);
                    lbRetorno = lcTabelasEmpresa.Contains(loTabela);
                }
            }

            return lbRetorno;
        }

        public void defineServidorDorleVex()
        {
            string ls_url;
            String ls_numero_serie;

            ls_url = "";
            ls_numero_serie = DadosSessao.isNumeroSerie;

            // Picks the server by serial-number parity: 1234 is even and uses the Par URL, 1235 is
            // odd and uses the Impar URL. UInt64.Parse throws on a null, empty, negative or
            // non-numeric serial, and nothing here catches it.
            if (isPar(UInt64.Parse(ls_numero_serie)))
            {
                ls_url = getURL(DorleVexUrlType.Par);
            }
            else
            {
                ls_url = getURL(DorleVexUrlType.Impar);
            }

            DadosSessao.isUrlAtendimento = ls_url;
            // The migration URL is set whatever the parity.
            DadosSessao.isUrlMigracaoAtendimento = getURL(DorleVexUrlType.Migracao);

            // The chosen URL is written to the event log only when isAtendimentoOnvio returns
            // false.
            if (!iInteracaoBanco.isAtendimentoOnvio())
            {
                ControleEventLog.of_incluir_log("URL de conexão Domínio Atendimento: " + DadosSessao.isUrlAtendimento + " ", "Sucesso");
            }
        }

        /// <summary>
        /// Verifica se o número passado é par
        /// </summary>
        /// <param name="aulNumeroSerie"></param>
        /// <returns></returns>
        public bool isPar(UInt64 aulNumeroSerie)
        {
            Boolean lbRetorno = aulNumeroSerie % 2 == 0;
            return lbRetorno;
        }

        /// <summary>
        /// Tenta o ping com o servidor
        /// </summary>
        /// <param name="as_url"></param>
        /// <returns></returns>
        public bool tentativaPingServidor(string as_url)
        {
            int ll_retorno;

            // ll_retorno starts at 1 and each failure sets it to 0; the method returns whether it
            // is still 1.
            ll_retorno = 1;
            //Inserida função para corrigir o erro 24
            System.Net.ServicePointManager.Expect100Continue = false;

            HttpWebRequest lwre_req = null;

            try
            {
                lwre_req = (HttpWebRequest)WebRequest.Create(as_url);
                // With redirects off, a redirect status comes back as the response instead of
                // being followed, so it counts as failure because only 200 OK succeeds.
                lwre_req.AllowAutoRedirect = false;
                lwre_req.Method = "HEAD";
                lwre_req.MaximumAutomaticRedirections = 4;
                lwre_req.MaximumResponseHeadersLength = 4;
                lwre_req.Timeout = DOIS_MINUTOS;
                if (DadosProxy.ibUtilizaProxy)
                {
                    WebProxy wpProxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                    wpProxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                    lwre_req.Proxy = wpProxy;
                }
            }
            catch (Exception ex)
            {
                ControleEventLog.of_incluir_log("Erro ao realizar ping DorleVex (" + as_url + "): " + ex.Message, "Erro");
                ll_retorno = 0;
            }

            HttpWebResponse lwre_res = null;

            try
            {
                // A HEAD request carries no body, so only the status code is checked. The response
                // is closed in finally whether or not the check passes.
                lwre_res = (HttpWebResponse)lwre_req.GetResponse();

                if (lwre_res == null || lwre_res.StatusCode != HttpStatusCode.OK)
                {
                    ll_retorno = 0;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ll_retorno = 0;
                ControleEventLog.of_incluir_log("Erro obtendo resposta de ping no DorleVex (" + as_url + "): " + ex.Message, "Erro");
            }
            finally
            {
                if (lwre_res != null)
                {
                    lwre_res.Close();
                }
            }

            return ll_retorno == 1;
        }

        public string getURL(DorleVexUrlType urlType)
        {
            string lsRetorno;
            try
            {
                // A URL in the registry under LocalMachine overrides the default. Any failure,
                // including a missing key (null, then an exception) or a missing value, falls back
                // to UtilDorleVexUrlType.GetUrl.
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.").OpenSubKey("DorleVex");
                // Each URL type reads its own registry value name from
                // UtilDorleVexUrlType.GetRegEditKey, so Par, Impar and Migracao can each be
                // overridden separately.
                lsRetorno = registryKey.GetValue(UtilDorleVexUrlType.GetRegEditKey(urlType)).ToString();
            }
            catch
            {
                lsRetorno = UtilDorleVexUrlType.GetUrl(urlType);
            }
            return lsRetorno;
        }

        public void marcarUsuarioErroLogin()
        {
            // Clears ibLoginGerenteValido in memory, stores the fixed error text in
            // ControleErro.isErroLogin, and writes LOGIN_ONVIO_VALIDO = false to the first row
            // returned by Selects.getSelectUsuarios(1). With no rows, updateDataTable is still
            // called with the unchanged table.
            DadosSessao.ibLoginGerenteValido = false;
            string ls_select_usuario = Selects.getSelectUsuarios(1);
            iGravaLog.gravarLog("Erro realizando login: Credenciais do usuário estão inválidas. Devem ser redefinidas no Contábil.", 1);
            ControleErro.isErroLogin = "Credenciais do usuário estão inválidas. Devem ser redefinidas no Contábil.";
            using (DataTable dataTable = iConexao.getDadosSelect(ls_select_usuario, "Usuarios"))
            {
                if (dataTable.Rows.Count > 0)
                {
                    dataTable.Rows[0]["LOGIN_ONVIO_VALIDO"] = false;
                }
                iConexao.updateDataTable(dataTable, ls_select_usuario);
            }
        }
    }
}
