/*
 * Sends requests to the Onvio REST API for a worker thread and turns each HTTP reply into either a
 * GeneralReturns value or a Retorno that the calling action reads. Every request method first gets
 * the user's credentials from the action data. It then sends through executarRequisicaoRest or a
 * hand-built RequisicaoRESTFul and switches on the status code: success codes store ids, endpoints
 * or DTOs back into iDadosAcaoOnvio, 401 drops the token, logs in again and repeats the same call,
 * 503 gets its own failure code, and other codes go through verificaErroRequisicao, which maps the
 * error body to negative codes. Results therefore travel both through return values and through
 * fields of the shared action object such as isErro, iGuidOnvio and isEndPoint. enviarRequisicao
 * and enviarJson first wait in aguardarLogin while a login is running, and a success through
 * either realizarRequisicao path clears the ping-error flag held by ControleErro.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Web;
using System.Xml.Serialization;
using atendimento.Enums;
using System.Net;
using System.Threading;
using atendimento.Solbenor;
using atendimento.AtendimentoSolbenor;

namespace atendimento.AtendimentoOnvio
{
    /// <summary>
    /// Classe que contém a lógica de controle de requisições Onvio.
    /// </summary>
    public class ControleRequisicaoOnvio : ControleRequisicao
    {
        /// <summary>
        /// Parâmetros recebidos pela thread.
        /// </summary>
        public ArgumentosThread iArgumentosThread { get; set; }

        /// <summary>
        /// Dados da ação tratados como dados de ação Onvio.
        /// </summary>
        protected DadosAcaoOnvio iDadosAcaoOnvio
        {
            get
            {
                // Explicit cast: when iDadosAcao holds another DadosAcao type it throws
                // InvalidCastException, and when it is null this returns null, so the members
                // below that dereference it need Onvio action data set beforehand.
                return (DadosAcaoOnvio)iDadosAcao;
            }
        }

        #region _4: Métodos da Comunicação                  
        /// <summary>
        /// Método utilizado para realizar requisção Onvio.
        /// </summary>
        /// <param name="asConteudo">Conteúdo a ser enviado, vazio para requisições de leitura.</param>
        /// <param name="asRetorno">Retorno obtido via requisição.</param>
        /// <param name="alCodigoRetorno">Código de retorno da requisição.</param>
        /// <returns>Sucesso ou erro da requisição.</returns>
        protected override GeneralReturns realizarRequisicao(string asConteudo, out string asRetorno, out XmlReturns alCodigoRetorno)
        {
            // The XML code is set to RequestOk before the call and never changed, so callers of
            // this override learn the outcome only from the returned GeneralReturns; the content
            // goes to the private overload as application/xml with no parameters.
            alCodigoRetorno = XmlReturns.RequestOk;
            return realizarRequisicao(asConteudo, out asRetorno, "", "application/xml");
        }

        /// <summary>
        /// Retorna o usuário utilizado pela thread para conexão Onvio.
        /// </summary>
        /// <returns>True se conseguiu retornar o usuário, ou False em caso de erro.</returns>
        public Retorno getOnvioCredentialsUsuario()
        {
            // Delegates to the base overload with the current action data; when sucesso is true
            // the Retorno carries the SolbenorCredentialsUsuario in objetoAdicional, which the
            // request methods below cast to get the token and user code.
            return getOnvioCredentialsUsuario(iDadosAcaoOnvio);
        }

        /// <summary>
        /// Método utilizado para enviar requisição Onvio, recupera resposta caso haja.
        /// A resposta pode ser recuperada na variável "resposta" do objeto "iArgumentosThread".
        /// </summary>
        /// <param name="asParametros">Parâmetros a serem enviados na requisição.</param>
        /// <param name="aMediaType">Tipo da informação da requisição enviada e retornada.</param>
        /// <returns>Se a requisição foi realizada com sucesso.</returns>
        public GeneralReturns enviarRequisicao(string asParametros = "", string aMediaType = "application/xml")
        {
            string lsRetorno;
            // The reply text lands in a local and is not handed back; use the overload with the
            // out parameter when the body is needed.
            return enviarRequisicao(out lsRetorno, asParametros, aMediaType);
        }

        /// <summary>
        /// Método utilizado para enviar requisição Onvio, recupera resposta caso haja.
        /// </summary>
        /// <param name="asRetorno">Retorno obtido via requisição.</param>
        /// <param name="asParametros">Parâmetros a serem enviados na requisição.</param>
        /// <param name="aMediaType">Tipo da informação da requisição enviada e retornada.</param>
        /// <returns>Se a requisição foi realizada com sucesso.</returns>
        public GeneralReturns enviarRequisicao(out string asRetorno, string asParametros = "", string aMediaType = "application/xml")
        {
            GeneralReturns leRetorno = GeneralReturns.Error;
            // Blocks while a login is in progress so the request goes out with the credentials
            // that login produces, then marks the execution group as started before sending.
            aguardarLogin();
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
            // Empty content means a read request: only the parameters are sent, and the HTTP
            // method comes from the action data.
            leRetorno = realizarRequisicao("", out asRetorno, asParametros, aMediaType);
            return leRetorno;
        }

        /// <summary>
        /// Realiza uma requisição Onvio.
        /// </summary>
        /// <param name="asConteudo">Conteúdo a ser enviado, vazio para requisições de leitura.</param>
        /// <param name="asRetorno">Retorno obtido via requisição.</param>
        /// <param name="asParametros">Parâmetros a serem enviados na requisição.</param>
        /// <param name="aMediaType">Tipo da informação da requisição enviada e retornada.</param>
        /// <returns>Sucesso ou erro da requisição.</returns>
        private GeneralReturns realizarRequisicao(string asConteudo, out string asRetorno, 
            string asParametros = "", string aMediaType = "application/xml")
        {
            GeneralReturns leRetorno;
            Retorno lRetorno;
            // Label used only in log lines; it becomes Json when the media type is exactly
            // application/json, and any other value keeps Xml.
            string lsBuscarRetornoJsonOuRetornoXml = "Xml";
            ContabilWarningCode lWarningCode = ContabilWarningCode.None;

            if (aMediaType == "application/json")
            {
                lsBuscarRetornoJsonOuRetornoXml = "Json";
            }
            
            asRetorno = "";
            leRetorno = GeneralReturns.Error;

            // A failed credentials lookup skips the request entirely; the last else-if turns its
            // code into the result.
            lRetorno = getOnvioCredentialsUsuario();

            if (lRetorno.sucesso)
            {
                SolbenorCredentialsUsuario lOnvioCredentialsUsuario;
                RequisicaoRESTFulResposta lResposta;
                // The HTTP method comes from the action data, and the same value is passed to the
                // virtual getEndpointDadosTabela, so an override can choose a different path per
                // method.
                RequisicaoRESTFul.EMethod loRequestMethodRest = iDadosAcaoOnvio.getMethodOnvio();

                lOnvioCredentialsUsuario = (SolbenorCredentialsUsuario)lRetorno.objetoAdicional;
                
                // Requests go to the session base address (enviarRequisicaoJson uses baseAddress
                // instead); lRetorno.sucesso after this call only says whether a response arrived,
                // not whether its status was a success.
                lRetorno = executarRequisicaoRest(SolbenorEnvironment.sessionBaseAddress, loRequestMethodRest, 
                    lOnvioCredentialsUsuario, getEndpointDadosTabela(loRequestMethodRest), asConteudo, 
                    asParametros, aMediaType);


                if (lRetorno.sucesso)
                {
                    lResposta = (RequisicaoRESTFulResposta)lRetorno.objetoAdicional;
                    asRetorno = lResposta.Conteudo;

                    // Stored for every response that arrived, error responses included.
                    iDadosAcaoOnvio.iGuidChain = getChainId(lResposta);


                    switch (lResposta.StatusCode)
                    {
                        case HttpStatusCode.OK:
                        case HttpStatusCode.Created:
                        case HttpStatusCode.Accepted:
                        case HttpStatusCode.NoContent:
                            // Any of these four codes counts as success, even when the body is
                            // empty.
                            leRetorno = GeneralReturns.Success;

                            // Insert actions also log the body that was sent; other actions log
                            // only the reply.
                            if (iDadosAcaoOnvio.ilAcao == ActionType.Insert)
                            {
                                iGravaLog.gravarLog(lsBuscarRetornoJsonOuRetornoXml + " enviado : " + asConteudo + " \n Retorno com sucesso"
                                    + (string.IsNullOrEmpty(asRetorno) ? "." : ": " + asRetorno));
                            }
                            else
                            {
                                iGravaLog.gravarLog("Retorno com sucesso"
                                    + (string.IsNullOrEmpty(asRetorno) ? "." : ": " + asRetorno));
                            }

                            if (iDadosAcaoOnvio != null && iDadosAcaoOnvio.ilAcao == ActionType.Insert)
                            {
                                // Ids are read back only on inserts, and for an insert that
                                // updates an existing record only when the return body also
                                // carries a warning code; a None return body type means there is
                                // nothing to parse.
                                if (!iDadosAcaoOnvio.ibAtualizacaoRegistro ||
                                    iDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                                {
                                    if (iDadosAcaoOnvio.iDadosTabela.iReturnBodyType != ReturnBodyType.None)
                                    {
                                        // If parsing fails, getRetorno logs it and returns sucesso
                                        // false, which skips the block below while leRetorno stays
                                        // Success.
                                        lRetorno = getRetorno(asRetorno, aMediaType);

                                        if (lRetorno.sucesso)
                                        {
                                            // The type checks run in this order and the first
                                            // match wins; an unsupported media type yields a null
                                            // object that matches none of them, so nothing is
                                            // stored.
                                            if (lRetorno.objetoAdicional is SimpleDtoWithIdAndDeletePath)
                                            {
                                                SimpleDtoWithIdAndDeletePath ldto = (SimpleDtoWithIdAndDeletePath)lRetorno.objetoAdicional;

                                                // Updates keep the id and delete path they already
                                                // have; only the warning code below is taken from
                                                // the reply.
                                                if (!iDadosAcaoOnvio.ibAtualizacaoRegistro)
                                                {
                                                    // new Guid throws FormatException when Id is not in
                                                    // a GUID format, and that exception is not caught in
                                                    // this method.
                                                    iDadosAcaoOnvio.iGuidOnvio = new Guid(ldto.Id);
                                                    iDadosAcaoOnvio.isEndPoint = ldto.DeletePath;
                                                }

                                                if (iDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                                                {
                                                    // Translates the textual code from the reply into
                                                    // the enum; the switch then decides whether the
                                                    // insert counts as Warning or Success.
                                                    lWarningCode = UtilContabilWarningCode.GetWarningCode(ldto.WarningCode);

                                                    switch (lWarningCode)
                                                    {
                                                        case ContabilWarningCode.UnableToLinkEmail:
                                                        case ContabilWarningCode.CouldNotUpdateEmail:
                                                            // Aviso que e-mail foi cadastrado mas não foi possível vincular ao grupo cliente.
                                                            leRetorno = GeneralReturns.Warning;
                                                            break;

                                                        case ContabilWarningCode.ContactFoundByCustomSearch:
                                                            // For ContactFoundByCustomSearch the CoreId from the
                                                            // reply is stored on the action data and the insert
                                                            // still counts as Success.
                                                            iDadosAcaoOnvio.iOnvioCoreId = new Guid(ldto.CoreId);

                                                            leRetorno = GeneralReturns.Success;
                                                            break;

                                                        default:
                                                            leRetorno = GeneralReturns.Success;
                                                            break;
                                                    }
                                                
                                                    // Insere aviso na tAviso.
                                                    if (leRetorno == GeneralReturns.Warning)
                                                    {
                                                        // Only the two e-mail warning codes reach this
                                                        // point; the notice is written through a new
                                                        // InteracaoBanco that uses this thread's connection
                                                        // and action data, with its text taken from the
                                                        // warning code.
                                                        InteracaoBanco lInteracaoBanco = new InteracaoBanco();
                                                        lInteracaoBanco.iConexao = iConexao;
                                                        lInteracaoBanco.iDadosAcao = iDadosAcaoOnvio;
                                                        lInteracaoBanco.insereAviso(DestinationType.AtendimentoOnvio,
                                                            WarningType.GeneratedFromWarningCode, false, 
                                                            UtilContabilWarningCode.GetTexto(lWarningCode));
                                                    }
                                                }
                                            }
                                            else if (lRetorno.objetoAdicional is SimpleDtoWithIdAndHATEOS)
                                            {
                                                // For HATEOAS replies the href of the first link
                                                // becomes the endpoint; an empty link collection
                                                // throws here.
                                                iDadosAcaoOnvio.iGuidOnvio = new Guid(((SimpleDtoWithIdAndHATEOS)lRetorno.objetoAdicional).Id);
                                                iDadosAcaoOnvio.isEndPoint = ((SimpleDtoWithIdAndHATEOS)lRetorno.objetoAdicional).HATEOS[0].href;
                                            }
                                            else if (lRetorno.objetoAdicional is SimpleDtoWithId)
                                            {
                                                iDadosAcaoOnvio.iGuidOnvio = new Guid(((SimpleDtoWithId)lRetorno.objetoAdicional).Id);
                                            }
                                            else if (lRetorno.objetoAdicional is ContabilDocumentsPreUploadV1Dto)
                                            {
                                                // Publication pre-upload replies are kept whole on
                                                // the action data instead of being reduced to an id.
                                                iDadosAcaoOnvio.dtoRetornoPublicacao = (ContabilDocumentsPreUploadV1Dto)lRetorno.objetoAdicional;
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                        case HttpStatusCode.Unauthorized:
                            // On 401 the cached token is dropped and the login-error flag set
                            // before logging in again as the same user.
                            lOnvioCredentialsUsuario.clearToken();

                            setOcorreuErroLogin(true);
                            if (!iArgumentosThread.ibParar && efetuarLoginUsuarioEspecifico(lOnvioCredentialsUsuario.userCode))
                            {
                                // After a successful login the same request is sent again through
                                // this method, and a new 401 goes through this branch again.
                                leRetorno = this.realizarRequisicao(asConteudo, out asRetorno, asParametros, aMediaType);
                            }
                            else
                            {
                                // A stop request or a failed login gives AbortRequest and leaves
                                // both messages on the action data for the caller.
                                leRetorno = GeneralReturns.AbortRequest;

                                iDadosAcaoOnvio.isErro = "Sessão de login não autenticada";
                                iDadosAcaoOnvio.isMensagemPersolizadaLimiteRequisicoes = "Erro realizando login: Credenciais do usuário estão inválidas. Solicite ao usuário GERENTE que as informe corretamente em seu cadastro.";
                            }
                            break;
                        case HttpStatusCode.ServiceUnavailable:
                            // 503 returns AbortRequestDontVerifyRetry without calling
                            // verificaErroRequisicao, so no error body is parsed for it.
                            leRetorno = GeneralReturns.AbortRequestDontVerifyRetry;
                            iGravaLog.gravarLog("Serviço indisponível ou em manutenção\n" + lsBuscarRetornoJsonOuRetornoXml + " enviado : " + asConteudo + " \n Retorno com erro: " + asRetorno);
                            break;
                        case HttpStatusCode.NonAuthoritativeInformation:
                        default:
                            // verificaErroRequisicao fills isErro and writes a negative code into
                            // lRetorno.codigoAdicional; TryParse converts that number into a
                            // GeneralReturns, with Error given as the fallback. 203 is listed only
                            // to show that it is treated like any other error status.
                            verificaErroRequisicao(lRetorno, lResposta, lOnvioCredentialsUsuario);
                            leRetorno = UtilGeneralReturns.TryParse(lRetorno.codigoAdicional, GeneralReturns.Error);
                            iGravaLog.gravarLog(lsBuscarRetornoJsonOuRetornoXml + " enviado : " + asConteudo + " \n Retorno com erro: " + asRetorno);
                            break;
                    }

                    // Verifica se está restabelecendo as requisições Onvio.
                    if (leRetorno == GeneralReturns.Success && isOcorreuErroPing())
                    {
                        // Only a plain Success clears the ping-error flag; Warning or any failure
                        // leaves it set, so the reconnection message is logged once, on the first
                        // successful call after the error.
                        setOcorreuErroPing(false);
                        iGravaLog.gravarLog("Conexão restabelecida com sucesso.");
                    }
                }
                else
                {
                    // No response was received, so the result is derived from the transport error
                    // message alone.
                    leRetorno = trataMensagemErroNaoVerificaTentativas(lRetorno.mensagem);
                }
            }
            else if (lRetorno.codigoAdicional != 0)
            {
                // The credentials lookup failed: a non-zero code is mapped to a GeneralReturns,
                // while a zero code leaves the result at Error.
                leRetorno = UtilGeneralReturns.TryParse(lRetorno.codigoAdicional, GeneralReturns.Error);
            }

            return leRetorno;
        }

        /// <summary>
        /// Retorna o endpoint do método que executará o post dos dados.
        /// </summary>
        /// <param name="method">Método da requisição.</param>
        /// <returns>string</returns>
        public virtual string getEndpointDadosTabela(RequisicaoRESTFul.EMethod method)
        {
            // The method argument is not used here and the endpoint comes only from the action
            // data; overrides receive the method and can pick a different path.
            return getEndpointDadosTabela(iDadosAcaoOnvio);
        }

        /// <summary>
        /// Converte o retorno em retorno Onvio tabela.
        /// </summary>
        /// <param name="asRetorno">Retorno a ser convertido.</param>
        /// <param name="aMediaType">Indica o tipo da mensagem que será convertida</param>
        /// <returns>True em caso de sucesso, False em caso de falha.</returns>
        protected virtual Retorno getRetorno(string asRetorno, string aMediaType = "application/xml")
        {
            Retorno lRetorno;
            try
            {
                lRetorno = new Retorno();
                // The table's return body type picks the DTO; both DeletePath variants share one
                // DTO, which also carries the warning code and core id read by realizarRequisicao.
                switch (iDadosAcao.iDadosTabela.iReturnBodyType)
                {
                    case ReturnBodyType.SimpleDtoWithIdAndDeletePath:
                    case ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage:
                        lRetorno.objetoAdicional = deserializeRetorno<SimpleDtoWithIdAndDeletePath>(asRetorno, aMediaType);
                        break;
                    case ReturnBodyType.SimpleDtoWithIdAndHateos:
                        lRetorno.objetoAdicional = deserializeRetorno<SimpleDtoWithIdAndHATEOS>(asRetorno, aMediaType);
                        break;
                    default:
                        // Any other type, None included, ends up here: publication groups read a
                        // pre-upload DTO with the windows-1252 option on, and everything else
                        // reads a bare id.
                        if(iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.OnvioPublication)  lRetorno.objetoAdicional = deserializeRetorno<ContabilDocumentsPreUploadV1Dto>(asRetorno, aMediaType, true);
                        else  lRetorno.objetoAdicional = deserializeRetorno<SimpleDtoWithId>(asRetorno, aMediaType);
                        break;
                }

                // sucesso is set to true even when deserializeRetorno returned null for an
                // unsupported media type.
                lRetorno.sucesso = true;
            }
            catch (Exception ex)
            {
                // Any parse error is caught, and the message plus the raw reply is logged and
                // returned with sucesso false, so a bad body never leaves this method as an
                // exception.
                lRetorno = new Retorno(false, ex.Message + " \r\n getRetorno \r\n" + asRetorno);
                iGravaLog.gravarLog(lRetorno.mensagem);
            }

            return lRetorno;
        }

        /// <summary>
        /// Converte o retorno enviado de acordo com o tipo enviado no parâmetro aMediaType.
        /// </summary>
        /// <typeparam name="T">Tipo do resultado da deserialização.</typeparam>
        /// <param name="asRetorno">Resultado a ser deserializado.</param>
        /// <param name="aMediaType">Tipo do resultado (Json ou Xml).</param>
        /// <returns>Objeto deserializado do retorno, nulo caso sejá uma mediaType não suportada.</returns>
        protected object deserializeRetorno<T>(string asRetorno, string aMediaType, bool abXmlWindows1252 = false)
        {
            object lRetorno = null;

            string lsXml;
            switch (aMediaType)
            {
                case "application/xml":

                    lsXml = asRetorno;
                    // The declaration is added only when the text does not already start with one,
                    // so a reply with its own declaration keeps its stated encoding.
                    if (abXmlWindows1252 && !lsXml.StartsWith("<?xml version"))
                    {
                        lsXml = "<?xml version=\"1.0\" encoding=\"windows-1252\"?>" + lsXml;
                    }

                    // The bytes come from Encoding.Default and XmlSerializer decodes them
                    // according to the declaration when one is present; a malformed document
                    // throws InvalidOperationException, which getRetorno catches.
                    lRetorno = (T)(new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(Encoding.Default.GetBytes(lsXml))));
                    break;
                case "application/json":
                    // Json.NET maps the reply's properties onto T; invalid JSON throws a
                    // JsonException subtype, which getRetorno catches.
                    lRetorno = JsonConvert.DeserializeObject<T>(asRetorno);
                    break;
                default:
                    // Any media type other than these two exact strings yields null rather than an
                    // exception.
                    lRetorno = null;
                    break;
            }

            return lRetorno;
        }

        /// <summary>
        /// Uploads one file as multipart form data to the session base address plus asEndPoint and
        /// reports the outcome in codigoAdicional: 1 on 201, -2 on failed re-login or 409, -3 on
        /// 503, and the code from verificaErroRequisicao otherwise. Only 201 counts as success, so
        /// 200 falls into the error branch. sucesso stays true from the credentials lookup in every
        /// branch except the default one, so callers must read codigoAdicional.
        /// </summary>
        public Retorno uploadArquivo(string asCaminhoArquivo, string asNomeArquivo, string asEndPoint, int aiTipoPublicacao, string asHeadersCampos = "", string asMethod = "POST")
        {
            StringBuilder lsPartes = new StringBuilder();

            Retorno lRetorno = this.getOnvioCredentialsUsuario();

            if (lRetorno.sucesso)
            {
                RequisicaoRESTFul loRequisicaoRESTFul;
                RequisicaoRESTFulResposta lResposta;
                SolbenorCredentialsUsuario lUsuario = (SolbenorCredentialsUsuario)lRetorno.objetoAdicional;

                loRequisicaoRESTFul = new RequisicaoRESTFul(SolbenorEnvironment.sessionBaseAddress + asEndPoint);
                // The request is built here instead of through executarRequisicaoRest, so the
                // long-token authorization, user agent, body encoding and monitoring headers are
                // all set explicitly.
                loRequisicaoRESTFul.addHeader("Authorization", string.Format("{0} {1}", "UDSLongToken", lUsuario.LongToken));
                loRequisicaoRESTFul.UserAgent = "ContabilAgente/9.21";
                loRequisicaoRESTFul.EncodingPost = Encoding.UTF8.BodyName;
                loRequisicaoRESTFul.Headers.Add(getHeadersMonitoria(lUsuario));

                // Monta cabeçalho para enviar o documento assim nomeado, essa nomenclatura está fixa, e FormDataName seria a chave para referenciar a informação na API
                lsPartes.Length = 0;
                // Part header of the multipart body: the form field is always file[] and the
                // content type always application/pdf, and the double NewLine leaves the blank
                // line that separates these headers from the file bytes.
                lsPartes.Append("Content-Disposition: form-data; name=\"file[]\"; filename=\"" + asNomeArquivo + "\"" + Environment.NewLine);
                lsPartes.Append("Content-Type: application/pdf" + Environment.NewLine + Environment.NewLine);
                
                // The caller's extra header fields and HTTP method are passed through unchanged,
                // with POST as the default.
                lResposta = loRequisicaoRESTFul.uploadArquivoHeaderConteudo(asCaminhoArquivo, lsPartes.ToString(), "", asHeadersCampos, asMethod);

                switch (lResposta.StatusCode)
                {
                    case HttpStatusCode.Created:
                        lRetorno.codigoAdicional = 1;
                        // Only publication type 1 reads the JSON reply, storing the DTO in
                        // objetoAdicional and its data id on the action data; for other types
                        // objetoAdicional still holds the credentials object.
                        if (aiTipoPublicacao == 1)
                        {
                            AtendimentoOnvio.Publicacao.Documents.DocumentsUploadV1Dto documentsUploadV1Dto =
                                JsonConvert.DeserializeObject<AtendimentoOnvio.Publicacao.Documents.DocumentsUploadV1Dto>(lResposta.Conteudo);
                            lRetorno.objetoAdicional = documentsUploadV1Dto;
                            iDadosAcaoOnvio.iGuidOnvio = new Guid(documentsUploadV1Dto.Data.Id);                            
                        }
                        break;                        
                    case HttpStatusCode.Unauthorized:
                        lUsuario.clearToken();
                        setOcorreuErroLogin(true);
                        // Same re-login and retry as in realizarRequisicao, repeating the whole
                        // upload with the same arguments.
                        if (!iArgumentosThread.ibParar && this.efetuarLoginUsuarioEspecifico(lUsuario.userCode))
                        {
                            lRetorno = this.uploadArquivo(asCaminhoArquivo, asNomeArquivo, asEndPoint, aiTipoPublicacao, asHeadersCampos, asMethod);
                        }
                        else
                        {
                            lRetorno.codigoAdicional = -2;
                            iDadosAcaoOnvio.isErro = "Sessão de login não autenticada";
                            iDadosAcaoOnvio.isMensagemPersolizadaLimiteRequisicoes = "Erro realizando login: Credenciais do usuário estão inválidas. Solicite ao usuário GERENTE que as informe corretamente em seu cadastro.";
                        }
                        break;
                    case HttpStatusCode.Conflict:
                        // A 409 is logged as a document to be sent again and gets -2, the same
                        // code as the failed-login branch.
                        iGravaLog.gravarLog("Conflito no upload do documento. Será reenviado.");
                        lRetorno.codigoAdicional = -2;
                        break;                        
                    case HttpStatusCode.ServiceUnavailable:
                        lRetorno.codigoAdicional = -3;
                        iGravaLog.gravarLog("Serviço indisponível ou em manutenção\n Retorno com erro: " + lResposta.Conteudo);
                        break;
                    default:
                        // verificaErroRequisicao sets sucesso to false and writes the mapped
                        // negative code.
                        verificaErroRequisicao(lRetorno, lResposta, lUsuario);
                        lRetorno.codigoAdicional = lRetorno.codigoAdicional;
                        break;
                }
            }

            return lRetorno;
        }

        public Retorno enviarRequisicaoJson(string asEndPoint, string asJson, RequisicaoRESTFul.EMethod aMethod = RequisicaoRESTFul.EMethod.POST)
        {
            // Unlike enviarRequisicao and enviarJson, this method does not wait for login or
            // change the group status, and it targets baseAddress rather than sessionBaseAddress.
            Retorno lRetorno = this.getOnvioCredentialsUsuario();

            if (lRetorno.sucesso)
            {
                RequisicaoRESTFulResposta lResposta;
                SolbenorCredentialsUsuario lUsuario = (SolbenorCredentialsUsuario)lRetorno.objetoAdicional;

                // The body is always sent as application/json with no extra parameters.
                lRetorno = this.executarRequisicaoRest(SolbenorEnvironment.baseAddress, aMethod, lUsuario, asEndPoint, asJson, "", "application/json");

                if (lRetorno.sucesso)
                {
                    lResposta = (RequisicaoRESTFulResposta)lRetorno.objetoAdicional;

                    switch (lResposta.StatusCode)
                    {
                        case HttpStatusCode.OK:
                        case HttpStatusCode.Created:
                        case HttpStatusCode.Accepted:
                        case HttpStatusCode.NoContent:
                            // Success codes only set sucesso; codigoAdicional keeps whatever
                            // executarRequisicaoRest put in it.
                            lRetorno.sucesso = true;
                            break;
                        case HttpStatusCode.Unauthorized:
                            lUsuario.clearToken();
                            setOcorreuErroLogin(true);
                            if (!iArgumentosThread.ibParar && this.efetuarLoginUsuarioEspecifico(lUsuario.userCode))
                            {
                                // After a successful login the same JSON is sent again through
                                // this method.
                                lRetorno = this.enviarRequisicaoJson(asEndPoint, asJson, aMethod);
                            }
                            else
                            {
                                lRetorno.sucesso = false;
                                // -2 marks a login that could not be restored, as in the upload
                                // path.
                                lRetorno.codigoAdicional = -2;
                                iDadosAcaoOnvio.isErro = "Sessão de login não autenticada";
                                iDadosAcaoOnvio.isMensagemPersolizadaLimiteRequisicoes = "Erro realizando login: Credenciais do usuário estão inválidas. Solicite ao usuário GERENTE que as informe corretamente em seu cadastro.";
                            }
                            break;
                        case HttpStatusCode.ServiceUnavailable:
                            lRetorno.sucesso = false;
                            lRetorno.codigoAdicional = -3;
                            iGravaLog.gravarLog("Serviço indisponível ou em manutenção\n Retorno com erro: " + lResposta.Conteudo);
                            break;
                        default:
                            // Other statuses end with sucesso false and the code mapped by
                            // verificaErroRequisicao.
                            verificaErroRequisicao(lRetorno, lResposta, lUsuario);
                            break;
                    }
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// Verifica o erro enviado pela resposta da requisição que ocorreu e grava em log.
        /// </summary>
        /// <param name="aRetorno">Objeto que irá conter o retorno da verificação.</param>
        /// <param name="aResposta">Objeto da resposta recebida da requisição.</param>
        /// <param name="aOnvioCredentialsUsuario">Objeto do usuário da requisição.</param>
        protected virtual void verificaErroRequisicao(Retorno aRetorno, RequisicaoRESTFulResposta aResposta, SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            // lotratado records whether a status got its own code; anything not handled falls back
            // to -1 and moves the execution group to WithError.
            bool lotratado = false;
            aRetorno.sucesso = false;

            try
            {
                // The error body is parsed as JSON even for XML requests. A non-JSON body, or one
                // without error or errors, throws here or in the loops below and ends in the catch
                // with code -1.
                iDadosAcaoOnvio.iDadosErroOnvio = JsonConvert.DeserializeObject<DadosErroOnvio>(aResposta.Conteudo);

                // The first error entry with a non-empty message wins, and the loop stops there.
                foreach (DadosErroOnvio.Errors lErro in iDadosAcaoOnvio.iDadosErroOnvio.error.errors)
                {
                    if (!string.IsNullOrEmpty(lErro.message))
                    {
                        iDadosAcaoOnvio.isErro = lErro.message;
                        break;
                    }
                }

                // When no entry had a message, the top-level error message is used, then the raw
                // response body; a value already present in isErro is kept.
                if (string.IsNullOrEmpty(iDadosAcaoOnvio.isErro))
                {
                    if (!string.IsNullOrEmpty(iDadosAcaoOnvio.iDadosErroOnvio.error.message))
                    {
                        iDadosAcaoOnvio.isErro = iDadosAcaoOnvio.iDadosErroOnvio.error.message;
                    }
                    else
                    {
                        iDadosAcaoOnvio.isErro = aResposta.Conteudo;
                    }
                }

                switch (aResposta.StatusCode)
                {
                    case HttpStatusCode.InternalServerError:
                        // A 500 only marks the action as resendable; it is not counted as handled,
                        // so it still ends with -1 and the WithError group status.
                        iDadosAcaoOnvio.ibPermiteReenvio = true;
                        break;
                    case HttpStatusCode.NotFound:
                        // On an insert, 404 reasons are compared case-insensitively with the enum
                        // names: for example reason "clientNotFound" gives -102 and
                        // "EmployeeNotFound" gives -103, and the first matching entry decides.
                        // Reasons that match neither leave the status unhandled with -1, while any
                        // 404 on an update gets -104.
                        if (!iDadosAcaoOnvio.ibAtualizacaoRegistro)
                        {
                            string lsReason;
                            foreach (DadosErroOnvio.Errors lErro in iDadosAcaoOnvio.iDadosErroOnvio.error.errors)
                            {
                                lsReason = lErro.reason;
                                if (!string.IsNullOrEmpty(lsReason))
                                {
                                    if (lsReason.Equals(ErrorReasonCode.ClientNotFound.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        aRetorno.codigoAdicional = -102;
                                        lotratado = true;
                                        break;
                                    }
                                    else if (lsReason.Equals(ErrorReasonCode.EmployeeNotFound.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        aRetorno.codigoAdicional = -103;
                                        lotratado = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            aRetorno.codigoAdicional = -104;
                            lotratado = true;
                        }
                        break;
                    case HttpStatusCode.Conflict:
                        // Grupo cliente cadastrado
                        if (!iDadosAcaoOnvio.ibAtualizacaoRegistro)
                        {
                            // On an insert a 409 always counts as handled with -105, replaced by
                            // -107 when any entry's reason is DuplicateRecordFoundByCustomKey; a
                            // 409 on an update is not handled and ends as -1.
                            aRetorno.codigoAdicional = -105;
                            lotratado = true;
                            // Chave duplicada
                            foreach (DadosErroOnvio.Errors lErro in iDadosAcaoOnvio.iDadosErroOnvio.error.errors)
                            {
                                string lsReason = lErro.reason;
                                if (!string.IsNullOrEmpty(lsReason) && lsReason.Equals(ErrorReasonCode.DuplicateRecordFoundByCustomKey.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    aRetorno.codigoAdicional = -107;
                                    break;
                                }
                            }
                        }
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                        // -7 marks 503; the request methods of this class handle 503 in their own
                        // switches before they would call here.
                        aRetorno.codigoAdicional = -7;
                        lotratado = true;
                        break;
                    default:
                        break;
                }

                if (!lotratado)
                {
                    // Covers 500, unmatched 404 reasons, 409 on updates and every status without a
                    // case.
                    aRetorno.codigoAdicional = -1;
                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);
                }
            }
            catch (Exception ex)
            {
                // Parse failures are logged with the stack trace and set -1, but they do not
                // change the group status, and isErro may keep its earlier value.
                iGravaLog.gravarLog("Erro na requisição: " + ex.Message + " - " + ex.StackTrace);
                aRetorno.codigoAdicional = -1;
            }
        }

        /// <summary>
        /// Envia o JSON para a Onvio.
        /// </summary>
        /// <param name="asJson">JSON a ser enviado.</param>
        /// <returns>Sucesso ou erro da requisição.</returns>
        public GeneralReturns enviarJson(string asJson)
        {
            GeneralReturns leRetorno = GeneralReturns.Error;
            // Same waiting and group status as enviarRequisicao, but the JSON goes out as the body
            // with media type application/json, and the reply text is discarded.
            aguardarLogin();
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);

            string lsRetorno;
            leRetorno = realizarRequisicao(asJson, out lsRetorno, "", "application/json");

            return leRetorno;
        }

        /// <summary>
        /// Realiza uma requisição Onvio.
        /// </summary>
        /// <param name="aDadosRequisicao">Dados usados para efetuar a requisição.</param>
        /// <returns>Sucesso ou erro da requisição.</returns>
        public Retorno realizarRequisicao(DadosRequisicao aDadosRequisicao)
        {
            // Returns a Retorno instead of a GeneralReturns: on success codigoAdicional is 1 and
            // objetoAdicional holds the response. The endpoint, method and media type all come
            // from aDadosRequisicao rather than the action data, and this method neither waits for
            // login nor changes the group status.
            Retorno lRetorno;
            lRetorno = getOnvioCredentialsUsuario();
            if (lRetorno.sucesso)
            {
                SolbenorCredentialsUsuario lOnvioCredentialsUsuario;
                RequisicaoRESTFulResposta lResposta;

                lOnvioCredentialsUsuario = (SolbenorCredentialsUsuario)lRetorno.objetoAdicional;

                lRetorno = executarRequisicaoRest(SolbenorEnvironment.sessionBaseAddress, aDadosRequisicao.iMethod,
                    lOnvioCredentialsUsuario, aDadosRequisicao.isEndPoint, aDadosRequisicao.isConteudo,
                    aDadosRequisicao.isParametros, aDadosRequisicao.iMediaType);

                if (lRetorno.sucesso)
                {
                    lResposta = (RequisicaoRESTFulResposta)lRetorno.objetoAdicional;

                    // Stored for every response that arrived, error responses included.
                    iDadosAcaoOnvio.iGuidChain = getChainId(lResposta);

                    switch (lResposta.StatusCode)
                    {
                        case HttpStatusCode.OK:
                        case HttpStatusCode.Created:
                        case HttpStatusCode.Accepted:
                        case HttpStatusCode.NoContent:
                            lRetorno.sucesso = true;
                            lRetorno.objetoAdicional = lResposta;
                            lRetorno.codigoAdicional = 1;
                            gravarLogRequisicao(aDadosRequisicao, lResposta, "Sucesso na requisição");
                            break;
                        case HttpStatusCode.Unauthorized:
                            lOnvioCredentialsUsuario.clearToken();

                            setOcorreuErroLogin(true);
                            if (!iArgumentosThread.ibParar && efetuarLoginUsuarioEspecifico(lOnvioCredentialsUsuario.userCode))
                            {
                                // After a successful login the same request data is sent again
                                // through this method.
                                lRetorno = this.realizarRequisicao(aDadosRequisicao);
                            }
                            else
                            {
                                lRetorno.sucesso = false;
                                // -2 with sucesso false when the stop flag is set or the login
                                // fails again.
                                lRetorno.codigoAdicional = -2;

                                iDadosAcaoOnvio.isErro = "Sessão de login não autenticada";
                                iDadosAcaoOnvio.isMensagemPersolizadaLimiteRequisicoes = "Erro realizando login: Credenciais do usuário estão inválidas. Solicite ao usuário GERENTE que as informe corretamente em seu cadastro.";
                            }
                            break;
                        case HttpStatusCode.ServiceUnavailable:
                            lRetorno.sucesso = false;
                            // -3 with sucesso false for 503, logged with the full request and
                            // reply.
                            lRetorno.codigoAdicional = -3;
                            gravarLogRequisicao(aDadosRequisicao, lResposta, "Serviço indisponível ou em manutenção");
                            break;
                        case HttpStatusCode.NonAuthoritativeInformation:
                        default:
                            // verificaErroRequisicao sets sucesso false and the code; 203 is
                            // handled like any unlisted status.
                            verificaErroRequisicao(lRetorno, lResposta, lOnvioCredentialsUsuario);
                            gravarLogRequisicao(aDadosRequisicao, lResposta, "Erro na requisição");
                            break;
                    }

                    // Verifica se está restabelecendo as requisições Onvio.
                    if (lRetorno.sucesso && isOcorreuErroPing())
                    {
                        // Same ping-flag reset as the other overload, here keyed on sucesso.
                        setOcorreuErroPing(false);
                        iGravaLog.gravarLog("Conexão restabelecida com sucesso.");
                    }
                }
                else
                {
                    // No response arrived: the GeneralReturns derived from the error message is
                    // stored as its integer value, and sucesso stays false.
                    lRetorno.codigoAdicional = (int)trataMensagemErroNaoVerificaTentativas(lRetorno.mensagem);
                }
            }

            return lRetorno;
        }

        /// <summary>
        /// Grava os dados da requisição em log.
        /// </summary>
        /// <param name="aDadosRequisicao">Dados usados para efetuar a requisição.</param>
        /// <param name="aResposta">Resposta recebida pela requisição.</param>
        /// <param name="asMensagemInicial">Mensagem a ser incluída no início do log.</param>
        protected void gravarLogRequisicao(DadosRequisicao aDadosRequisicao, RequisicaoRESTFulResposta aResposta, string asMensagemInicial = "")
        {
            StringBuilder lBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(asMensagemInicial))
            {
                lBuilder.Length = 0;
                lBuilder.Append(asMensagemInicial + Environment.NewLine);
            }
            else
            {
                lBuilder.Length = 0;
            }

            lBuilder.Append("Método: " + aDadosRequisicao.iMethod + Environment.NewLine);
            lBuilder.Append("EndPoint: " + aDadosRequisicao.isEndPoint + Environment.NewLine);
            lBuilder.Append("Parâmetros: " + aDadosRequisicao.isParametros + Environment.NewLine);
            lBuilder.Append("Tipo do conteúdo: " + aDadosRequisicao.iMediaType + Environment.NewLine);
            // The request body is written only for POST and PUT; other methods log only endpoint,
            // parameters and media type.
            if (aDadosRequisicao.iMethod == RequisicaoRESTFul.EMethod.POST ||
                aDadosRequisicao.iMethod == RequisicaoRESTFul.EMethod.PUT)
            {
                lBuilder.Append("Conteúdo: " + aDadosRequisicao.isConteudo + Environment.NewLine);
            }
            // Status, body and message of the response are always logged, whatever the outcome.
            lBuilder.Append("Código retornado: " + aResposta.StatusCode + Environment.NewLine);
            lBuilder.Append("Conteúdo retornado: " + aResposta.Conteudo + Environment.NewLine);
            lBuilder.Append("Mensagem retornada: " + aResposta.Mensagem + Environment.NewLine);

            iGravaLog.gravarLog(lBuilder.ToString());
        }

        /// <summary>
        /// Aguarda o login ser realizado.
        /// </summary>
        public override void aguardarLogin()
        {
            // Loops until isRealizandoLogin turns false; a stop request only cuts the current wait
            // short and does not end this loop while a login is still running.
            while (isRealizandoLogin())
            {
                if (iControleStatusGrupo != null)
                {
                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WaitingLogin);
                }
                
                if (isOcorreuErroLogin())
                {
                    // After a login error the wait is random: Next(10, 30) returns 10 to 29, and
                    // the loop runs n + 1 one-second sleeps, so 11 to 30 seconds (for example n =
                    // 10 gives 11 seconds). The random length staggers threads that wait at the
                    // same time.
                    Random random = new Random();
                    int n = random.Next(10, 30);
                    for (int row = 0; row <= n; row++)
                    {
                        Thread.Sleep(1000);
                        // Checking every second lets the wait end early when the thread is told to
                        // stop or the login error is cleared.
                        if (iArgumentosThread.ibParar || !isOcorreuErroLogin())
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Without a login error the thread re-checks every five seconds.
                    Thread.Sleep(5000);
                }
            }
        }
        #endregion


        #region _5: Controle dos usuários
        
        protected virtual SolbenorCredentialsUsuario getUsuario()
        {
            // The user code stored on the action data selects the credentials.
            return getUsuario(iDadosAcaoOnvio.iiCodigoUsuario);
        }
        #endregion

        /// <summary>
        /// classe contendo os dados para a realizacao de requisição.
        /// </summary>
        public class DadosRequisicao
        {
            /// <summary>
            /// EndPoint para ser utilizado em chamadas da API da Onvio.
            /// </summary>
            public string isEndPoint { get; set; }

            /// <summary>
            /// Conteúdo a ser enviado, vazio para requisições de leitura.
            /// </summary>
            public string isConteudo { get; set; }

            /// <summary>
            /// Parâmetros a serem enviados na requisição.
            /// </summary>
            public string isParametros { get; set; }

            /// <summary>
            /// MediaType a ser utilizado nas requisições.
            /// </summary>
            public string iMediaType { get; set; }

            /// <summary>
            /// Método a ser utilizado na requisição (GET, PUT, POST).
            /// </summary>
            public RequisicaoRESTFul.EMethod iMethod { get; set; }
        }

        /// <summary>
        /// Indica se ocorreu um erro de ping na requisição.
        /// </summary>
        protected bool isOcorreuErroPing()
        {
            // Reads the ping-error flag held by ControleErro; both realizarRequisicao paths check
            // it after a successful call.
            return ControleErro.ibOcorreuErroPing;
        }

        /// <summary>
        /// Indica que ocorreu um erro de ping na requisição.
        /// </summary>
        protected void setOcorreuErroPing(bool aOcorreuErroPing)
        {
            // This class calls it only with false, after a successful request.
            ControleErro.ibOcorreuErroPing = aOcorreuErroPing;
        }
    }
}
