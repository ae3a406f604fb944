/*
 * Handles login and REST calls to the Onvio session service. Static flags in DadosSessao and
 * ControleErro keep logins from overlapping across instances. efetuarLogin takes the supervisor
 * credentials, creates a session and fetches its data through buscaDadosSessao and
 * executarRequisicaoRest, then writes the outcome to the concurrency table.
 * getOnvioCredentialsUsuario chooses between the supervisor and a per-action user, and logs that
 * user in on demand. Session results become SQL rows queued in iSqlLogFRP, which InsertLogFrp runs
 * when InserirLog is set and then empties. Subclasses can swap the flag stores, user lookups and
 * status column through the virtual members.
 */
using atendimento.AtendimentoOnvio;
using atendimento.Enums;
using atendimento.Solbenor;
using atendimento.Solbenor.Exceptions;
using ConexoesDBODBC;
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using atendimento.AtendimentoSolbenor;

namespace atendimento.Controle
{
    public abstract class ControleRequisicaoBase
    {
        /// <summary>
        /// Wait values passed to setTempoEsperaMono when a login finishes without an exception: the
        /// success value when a session is obtained or reused, and the error value otherwise.
        /// </summary>
        protected const long TEMPO_THREADMONO_SUCESSO = 60;
        protected const long TEMPO_THREADMONO_ERRO = 30;

        /// <summary>
        /// Result codes used as Retorno.codigoAdicional and, as the strings "1" and "-1", as the
        /// login status written to the concurrency table.
        /// </summary>
        protected const long SUCESSO_LOGIN = 1;
        protected const long ERRO_LOGIN = -1;

        /// <summary>
        /// Tracing headers. The call and chain ids go on every request built by
        /// getHeadersMonitoria; the user, company and session ids are added only when they are
        /// known. The chain id is also read back from headers for the FRP log.
        /// </summary>
        protected const String HEADER_CALL_ID = "x-call-id";
        protected const String HEADER_USER_ID = "x-user-id";
        protected const String HEADER_CHAIN_ID = "x-chain-id";
        protected const String HEADER_COMPANY_ID = "x-company-id";
        protected const String HEADER_SESSION_ID = "x-session-id";

        /// <summary>
        /// When set, its execution group and transfer table form the prefix of each call id; when
        /// null, the call id is just the chain id.
        /// </summary>
        public DadosAcao iDadosAcao;
        public MultiConexaoSybase iConexao { get; set; }
        public ControleStatusGrupos iControleStatusGrupo { get; set; }
        private StringBuilder iSqlLogFRP;
        /// <summary>
        /// Static, so one switch governs FRP log inserts for every instance; when it is false, the
        /// queued SQL is discarded without being run.
        /// </summary>
        public static Boolean InserirLog { get; set; }
        public GravaLog iGravaLog { get; set; }

        public ControleRequisicaoBase()
        {
            iSqlLogFRP = new StringBuilder();
        }

        /// <summary>
        /// These four accessors read and write static state shared by every instance, and
        /// subclasses can override them to use another store. efetuarLoginOnvio relies on the
        /// in-progress flag to keep logins from overlapping.
        /// </summary>
        protected virtual Boolean isRealizandoLogin()
        {
            return DadosSessao.ibRealizandoLogin;
        }

        protected virtual Boolean isOcorreuErroLogin()
        {
            return ControleErro.ibOcorreuErroLogin;
        }

        protected virtual void setOcorreuErroLogin(Boolean aOcorreuErroLogin)
        {
            ControleErro.ibOcorreuErroLogin = aOcorreuErroLogin;
        }

        protected virtual void setRealizandoLogin(Boolean aRealizandoLogin)
        {
            DadosSessao.ibRealizandoLogin = aRealizandoLogin;
        }

        /// <summary>
        /// The default of zero is the user code; efetuarLoginOnvio passes 1 and
        /// efetuarLoginUsuarioEspecifico passes the requested user, and neither caller looks at the
        /// returned value.
        /// </summary>
        protected virtual GeneralReturns carregarUsuarios(int aiCodigoUsuario = 0)
        {
            ControleSessoesOnvio iControleSessoesOnvio = new ControleSessoesOnvio();
            return iControleSessoesOnvio.carregarUsuarios(iConexao, aiCodigoUsuario);
        }

        public virtual SolbenorCredentialsUsuario getUsuarioSupervisor()
        {
            return new ControleSessoesOnvio().getUsuarioSupervisor();
        }

        /// <summary>
        /// Builds new tracing headers on every call, so each request gets its own chain id.
        /// Example: execution group 3 and transfer table 7 give a call id of "3-7-" followed by the
        /// chain GUID. dadosSessionSolbenor on the credentials is dereferenced, so it must not be
        /// null. Ids equal to Guid.Empty are left out.
        /// </summary>
        protected WebHeaderCollection getHeadersMonitoria(SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            Guid lChainId = Guid.NewGuid();
            String lsChainId = lChainId.ToString();
            String lsCallId;

            if (iDadosAcao != null)
            {
                lsCallId = ((Int32)iDadosAcao.iDadosTabela.iExecutionGroup) + "-" + ((Int32)iDadosAcao.iDadosTabela.iTransferTables) + "-" + lsChainId;
            }
            else
            {
                lsCallId = lsChainId;
            }

            WebHeaderCollection lHeader = new WebHeaderCollection();
            lHeader.Add(HEADER_CALL_ID, lsCallId);
            lHeader.Add(HEADER_CHAIN_ID, lsChainId);

            if (aOnvioCredentialsUsuario.dadosSessionSolbenor.userId != Guid.Empty)
            {
                lHeader.Add(HEADER_USER_ID, aOnvioCredentialsUsuario.dadosSessionSolbenor.userId.ToString());
            }

            if (aOnvioCredentialsUsuario.dadosSessionSolbenor.companyId != Guid.Empty)
            {
                lHeader.Add(HEADER_COMPANY_ID, aOnvioCredentialsUsuario.dadosSessionSolbenor.companyId.ToString());
            }

            if (aOnvioCredentialsUsuario.dadosSessionSolbenor.udsSessionId != Guid.Empty)
            {
                lHeader.Add(HEADER_SESSION_ID, aOnvioCredentialsUsuario.dadosSessionSolbenor.udsSessionId.ToString());
            }

            return lHeader;
        }

        /// <summary>
        /// Fetches details for a session that already exists. It returns true only when the call
        /// succeeds with HTTP 200 and the JSON is parsed (and, for managers, stored). The FRP row
        /// is queued on any 200 response, even when saving fails, and it is not inserted here.
        /// </summary>
        protected bool buscaDadosSessao(SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            bool lOk = false;

            Retorno lRetorno = executarRequisicaoRest(SolbenorEnvironment.sessionBaseAddress,
                RequisicaoRESTFul.EMethod.GET,
                aOnvioCredentialsUsuario,
                "/api/dominio/integration/v1/sessions");

            if (lRetorno.sucesso)
            {
                RequisicaoRESTFulResposta lResposta = (RequisicaoRESTFulResposta)lRetorno.objetoAdicional;

                if (lResposta.StatusCode == HttpStatusCode.OK)
                {
                    lOk = salvarDadosSessao(lResposta.Conteudo, aOnvioCredentialsUsuario);
                    MontarLogFrpSession(aOnvioCredentialsUsuario, lResposta);
                }
            }

            return lOk;
        }

        /// <summary>
        /// Any exception while building or running the request becomes a failed Retorno and its
        /// message is logged, so callers check sucesso instead of catching. On success,
        /// objetoAdicional holds the RequisicaoRESTFulResposta whatever its HTTP status. A call
        /// that takes over three seconds is logged with its duration, whether or not it failed.
        /// </summary>
        public Retorno executarRequisicaoRest(string asUrl,
            RequisicaoRESTFul.EMethod aMethod,
            SolbenorCredentialsUsuario aOnvioCredentialsUsuario,
            string asEndPoint = "",
            string asConteudoPost = "",
            string asParametros = "",
            string aMediaType = "application/xml")
        {
            Retorno retorno;
            DateTime lDateInit = DateTime.Now;

            try
            {
                // The credentials' LongToken authenticates the request. The same media type is
                // used for Accept and Content-Type: XML unless the caller passes another.
                RequisicaoRESTFul lRequisicaoRESTFul = new SolbenorHttpRequester().NewRestRequest(asUrl, asEndPoint, aMethod, aOnvioCredentialsUsuario.LongToken);
                lRequisicaoRESTFul.Accept = aMediaType;
                lRequisicaoRESTFul.ContentType = aMediaType;
                lRequisicaoRESTFul.PostData = asConteudoPost;
                lRequisicaoRESTFul.EncodingPost = Encoding.UTF8.BodyName;
                lRequisicaoRESTFul.UserAgent = "ContabilAgente/9.21";
                lRequisicaoRESTFul.SeparadorParametros = "?";
                lRequisicaoRESTFul.Headers.Add((WebHeaderCollection)getHeadersMonitoria(aOnvioCredentialsUsuario));

                RequisicaoRESTFulResposta lRequisicaoRESTFulResposta = lRequisicaoRESTFul.ExecutaRequisicao(asParametros);

                retorno = new Retorno(true);
                retorno.objetoAdicional = lRequisicaoRESTFulResposta;
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro realizando requisição : " + ex.Message);
                iGravaLog.gravarLog(retorno.mensagem, GravaLog.ERRO);
            }

            DateTime lDateEnd = DateTime.Now;
            if ((lDateEnd - lDateInit).TotalSeconds > 3)
            {
                iGravaLog.gravarLog("Tempo de execução requisicao web " + (lDateEnd - lDateInit).ToString());
            }
            return retorno;
        }


        /// <summary>
        /// Parses the JSON into a new DadosSessionOnvio, and only manager users have it saved to
        /// the database. The credentials keep their previous session data unless every step
        /// succeeds, so a failed parse or save leaves them unchanged.
        /// </summary>
        private bool salvarDadosSessao(string asJson, SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            var lOk = false;

            DadosSessionOnvio lDadosSessionOnvio = new DadosSessionOnvio(this.iConexao, this.iGravaLog);
            lOk = lDadosSessionOnvio.lerPropriedades(asJson);

            if (lOk)
            {
                if (aOnvioCredentialsUsuario.userManager)
                {
                    lOk = lDadosSessionOnvio.salvarDadosBanco();
                }
            }

            if (lOk)
            {
                aOnvioCredentialsUsuario.dadosSessionSolbenor = lDadosSessionOnvio;
            }

            return lOk;
        }

        /// <summary>
        /// Doubles single quotes so that values fit inside the quoted SQL literals, and turns null
        /// into an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static String escaparSql(Object aValor)
        {
            return aValor == null ? String.Empty : aValor.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Appends to iSqlLogFRP rather than running it, so rows build up until InsertLogFrp; the
        /// builder is cleared there after each insert attempt.
        /// </summary>
        private void MontarLogFrpSession(SolbenorCredentialsUsuario aOnvioCredentialsUsuario, RequisicaoRESTFulResposta lResposta)
        {
            // Reads the session data held by the credentials, which is the newly parsed data only
            // when salvarDadosSessao succeeded. The time is recorded to the minute, ContabilFirmId
            // is written unquoted as a number, and the chain id comes from the response headers.
            iSqlLogFRP.Append("INSERT INTO BETHADBA.GEATENDIMENTOLOG_FRP(" +
                "REQUEST_DATA, " +
                "ENDPOINT, " +
                "REQUEST_TOOL, " +
                "REQUEST_LONGTOKEN, " +
                "RESPONSE_FRP, " +
                "RESPONSE_COMPANYID, " +
                "RESPONSE_CONTACTID, " +
                "RESPONSE_CONTABILFIRMID, " +
                "RESPONSE_CHAINID) " +
                "VALUES ('" +
                    DateTimeOffset.Now.ToString("yyyy/MM/dd HH:mm") + "','" +
                    "/api/dominio/integration/v1/sessions','" +
                    "Agente" + "','" +
                    escaparSql(aOnvioCredentialsUsuario.dadosSessionSolbenor.UdsLongToken) + "','" +
                    escaparSql(aOnvioCredentialsUsuario.dadosSessionSolbenor.FeatureResourcePermissions) + "','" +
                    aOnvioCredentialsUsuario.dadosSessionSolbenor.companyId + "','" +
                    escaparSql(aOnvioCredentialsUsuario.dadosSessionSolbenor.ContactId) + "'," +
                    aOnvioCredentialsUsuario.dadosSessionSolbenor.ContabilFirmId + ",'" +
                    escaparSql(lResposta.Headers[HEADER_CHAIN_ID]) + "');");
        }

        /// <summary>
        /// Queues a staff-session row: the locally logged-in user, the authenticating user, the
        /// thread and process ids, and the firm id. LongToken goes through Guid parsing, so a token
        /// not in GUID form throws FormatException. The chain id comes from the headers that were
        /// sent, not from a response.
        /// </summary>
        protected void MontarLogFrpSessionStaff(SolbenorCredentialsUsuario lOnvioCredentialsUsuario, WebHeaderCollection headers)
        {
            iSqlLogFRP.Append("INSERT INTO BETHADBA.GEATENDIMENTOLOG_FRP(" +
                "REQUEST_DATA, " +
                "ENDPOINT, " +
                "REQUEST_USUARIO_LOGADO, " +
                "REQUEST_USUARIO_AUTENTICACAO, " +
                "THREAD_ID, " +
                "PROCESS_ID, " +
                "REQUEST_TOOL, " +
                "REQUEST_FIRMID, " +
                "RESPONSE_LONGTOKEN, " +
                "RESPONSE_CHAINID) " +
                "VALUES ('" +
                    DateTimeOffset.Now.ToString("yyyy/MM/dd HH:mm") + "','" +
                    "/api/dominio/integration/v1/sessions/staff','" +
                    escaparSql(ControleSessionId.of_get_nomeUsuario()) + "','" +
                    escaparSql(lOnvioCredentialsUsuario.User) + "'," +
                    Thread.CurrentThread.ManagedThreadId + "," +
                    Process.GetCurrentProcess().Id + ",'" +
                    "Agente'," +
                    lOnvioCredentialsUsuario.firmId.ToString() + ",'" +
                    new Guid(lOnvioCredentialsUsuario.LongToken.ToString()).ToString() + "','" +
                    escaparSql(headers.Get(HEADER_CHAIN_ID)) +
                    "');");
        }

        /// <summary>
        /// Runs every statement queued since the last call as one batch. A DBConcurrencyException
        /// is passed on to the caller as a new instance, while any other failure is only logged.
        /// The builder is cleared in every case, so rows that fail to insert are dropped, not
        /// retried.
        /// </summary>
        protected void InsertLogFrp()
        {
            try
            {
                if (InserirLog)
                {
                    iConexao.executaSQL(iSqlLogFRP.ToString());
                }
            }
            catch (System.Data.DBConcurrencyException)
            {
                throw new System.Data.DBConcurrencyException();
            }
            catch (System.Exception e)
            {
                iGravaLog.gravarLog("Erro salvando log FRP: " + e.Message, GravaLog.NORMAL);
            }
            finally
            {
                iSqlLogFRP.Clear();
            }
        }

        protected virtual void setTempoEsperaMono(long aTempoEsperaMono)
        {
            DadosSessao.ilTempoEsperaMono = aTempoEsperaMono;
        }

        /// <summary>
        /// Sets the shared login error message and marks the user through the overridable overload.
        /// Any failure there is logged and swallowed, so the caller's login error handling carries
        /// on. Both callers use it when the service answers 401 Unauthorized.
        /// </summary>
        protected void marcarUsuarioErroLogin(SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            try
            {
                iGravaLog.gravarLog("Erro realizando login: Credenciais do usuário estão inválidas. Devem ser redefinidas no Contábil.", GravaLog.NORMAL);
                ControleErro.isErroLogin = "Credenciais do usuário estão inválidas. Devem ser redefinidas no Contábil.";
                marcarUsuarioErroLogin(iConexao, aOnvioCredentialsUsuario);
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao marcar o usuário como login inválido: " + e.Message + " - " + e.StackTrace, GravaLog.NORMAL);
            }
        }

        protected virtual void marcarUsuarioErroLogin(MultiConexaoSybase aConexao, SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            new ControleSessoesOnvio().marcarUsuarioErroLogin(aConexao, aOnvioCredentialsUsuario);
        }

        /// <summary>
        /// Column of the concurrency table that receives the login status in efetuarLoginOnvio;
        /// subclasses can point it at another column.
        /// </summary>
        protected virtual int getColunaStatusLoginAtendimento()
        {
            return 4;
        }

        /// <summary>
        /// Resolves the credentials for an action. A per-user table needs iiCodigoUsuario: the
        /// cached user is used, or a login for that user is tried first. In every other case,
        /// including a null action, the supervisor is used. codigoAdicional ends as 1 with the
        /// credentials in objetoAdicional, as -2 when that user's login failed, or as -1 when no
        /// user is defined or none is found. isErro on the action describes the -2 and
        /// undefined-user cases.
        /// </summary>
        public Retorno getOnvioCredentialsUsuario(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            Retorno lRetorno = new Retorno();
            lRetorno.codigoAdicional = ERRO_LOGIN;
            SolbenorCredentialsUsuario lOnvioCredentialsUsuario = null;

            if (aDadosAcaoOnvio != null && aDadosAcaoOnvio.iDadosTabela.ibLoginPorUsuario)
            {
                if (aDadosAcaoOnvio.iiCodigoUsuario != 0)
                {
                    lOnvioCredentialsUsuario = this.getUsuario(aDadosAcaoOnvio.iiCodigoUsuario);

                    if (lOnvioCredentialsUsuario == null)
                    {
                        if (efetuarLoginUsuarioEspecifico(aDadosAcaoOnvio.iiCodigoUsuario))
                        {
                            lOnvioCredentialsUsuario = this.getUsuario(aDadosAcaoOnvio.iiCodigoUsuario);
                        }
                        else
                        {
                            lRetorno.codigoAdicional = -2; //nao conseguiu realizar os login
                            aDadosAcaoOnvio.isErro = "Erro no login do usuário específico para ação de envio.";
                        }
                    }
                }
                else
                {
                    aDadosAcaoOnvio.isErro = "Usuário não definido para ação de envio.";
                    lRetorno.codigoAdicional = ERRO_LOGIN; //Usuário nao definido
                }
            }
            else
            {
                lOnvioCredentialsUsuario = this.getUsuarioSupervisor();
            }

            if (lOnvioCredentialsUsuario != null)
            {
                lRetorno.sucesso = true;
                lRetorno.codigoAdicional = SUCESSO_LOGIN;
                lRetorno.objetoAdicional = lOnvioCredentialsUsuario;
            }

            return lRetorno;
        }

        protected virtual SolbenorCredentialsUsuario getUsuario(int aiCodigoUsuario)
        {
            return new ControleSessoesOnvio().getUsuario(aiCodigoUsuario);
        }

        /// <summary>
        /// Reloads only that user, then logs in according to its kind. A manager goes through the
        /// full efetuarLogin path; any other user with valid credentials gets its own session plus
        /// the session data. The result reflects CreateSession only, because the buscaDadosSessao
        /// result is ignored. A non-manager with invalid credentials returns false without a
        /// request. An exception returns false, and a 401 also marks the user invalid.
        /// </summary>
        protected bool efetuarLoginUsuarioEspecifico(int aiCodigoUsuario)
        {
            Boolean lbRetorno = false;
            SolbenorCredentialsUsuario lOnvioCredentialsUsuario = null;

            try
            {
                carregarUsuarios(aiCodigoUsuario);
                lOnvioCredentialsUsuario = this.getUsuario(aiCodigoUsuario);

                if (lOnvioCredentialsUsuario != null)
                {
                    if (lOnvioCredentialsUsuario.userManager)
                    {
                        lbRetorno = efetuarLogin(DestinationType.AtendimentoOnvio);
                    }
                    else if (lOnvioCredentialsUsuario.validCredentials)
                    {
                        lbRetorno = lOnvioCredentialsUsuario.CreateSession(getHeadersMonitoria(lOnvioCredentialsUsuario));

                        if (lbRetorno)
                        {
                            buscaDadosSessao(lOnvioCredentialsUsuario);
                        }
                    }

                }
            }
            catch (SolbenorSendDataException e)
            {
                iGravaLog.gravarLog("Erro ao fazer login de usuário específico: " + e.Message + " - " + e.StackTrace, GravaLog.NORMAL);

                if (e.resultStatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    marcarUsuarioErroLogin(lOnvioCredentialsUsuario);
                }
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao fazer login de usuário específico: " + e.Message + " - " + e.StackTrace, GravaLog.NORMAL);
            }

            return lbRetorno;
        }

        /// <summary>
        /// A Delete action uses the endpoint stored on the action. Any other action uses the
        /// table's endpoint with {endpointversion} replaced by the XML version, so
        /// "/v{endpointversion}/items" with version 2 becomes "/v2/items". A null action yields an
        /// empty string.
        /// </summary>
        public virtual string getEndpointDadosTabela(DadosAcaoOnvio aDadosAcaoOnvio)
        {
            string lsEndPoint = string.Empty;
            if (aDadosAcaoOnvio != null)
            {
                lsEndPoint = aDadosAcaoOnvio.ilAcao == ActionType.Delete
                    ? aDadosAcaoOnvio.isEndPoint
                    : aDadosAcaoOnvio.iDadosTabela.isEndPoint.Replace("{endpointversion}", aDadosAcaoOnvio.iDadosTabela.iiVersaoXML.ToString());
            }

            return lsEndPoint;
        }

        /// <summary>
        /// Only the two Onvio destination types start a login; any other type returns false without
        /// sending a request.
        /// </summary>
        public virtual Boolean efetuarLogin(DestinationType ai_tipo_destino, Boolean abRefazerLogin = false)
        {
            if (ai_tipo_destino == DestinationType.AtendimentoOnvio || ai_tipo_destino == DestinationType.OnvioViaOperations)
            {
                return efetuarLoginOnvio(abRefazerLogin);
            }

            return false;
        }
        /// <summary>
        /// While another login holds the shared in-progress flag, this returns false at once and
        /// changes nothing. Otherwise it clears the error flag and marks a login in progress. The
        /// finally block always sets the group status back to Started and releases the flag.
        /// </summary>
        private Boolean efetuarLoginOnvio(Boolean abRefazerLogin = false)
        {
            SolbenorCredentialsUsuario lOnvioCredentialsUsuario = null;
            Boolean lbRetorno = false;
            String lsLogin = "";

            if (!isRealizandoLogin())
            {
                setOcorreuErroLogin(false);
                setRealizandoLogin(true);

                try
                {
                    // Reloads user 1 before reading the supervisor; the group shows as connecting
                    // until the finally block runs.
                    carregarUsuarios(1);
                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.ConnectingDorleVex);

                    lOnvioCredentialsUsuario = getUsuarioSupervisor();

                    // Clearing the token forces a new session below instead of reusing the current
                    // one.
                    if (abRefazerLogin && lOnvioCredentialsUsuario != null)
                    {
                        lOnvioCredentialsUsuario.clearToken();
                    }

                    if (lOnvioCredentialsUsuario != null)
                    {
                        // A null token means there is no session yet. A non-null token is reused
                        // as a success and leaves lsLogin empty, so no status row is written.
                        if (lOnvioCredentialsUsuario.LongToken == null)
                        {
                            if (lOnvioCredentialsUsuario.validCredentials)
                            {
                                var headers = getHeadersMonitoria(lOnvioCredentialsUsuario);
                                lbRetorno = lOnvioCredentialsUsuario.CreateSession(headers);

                                if (lbRetorno)
                                {
                                    // Success needs both the session and its data. Only then is
                                    // the staff FRP row queued and the whole queue inserted,
                                    // including any session rows appended earlier.
                                    if (buscaDadosSessao(lOnvioCredentialsUsuario))
                                    {
                                        iGravaLog.gravarLog("Login realizado com sucesso.", GravaLog.NORMAL);
                                        lsLogin = SUCESSO_LOGIN.ToString();
                                        MontarLogFrpSessionStaff(lOnvioCredentialsUsuario, headers);
                                        InsertLogFrp();
                                    }
                                    else
                                    {
                                        iGravaLog.gravarLog("Problema ao carregar os dados da sessão do login.", GravaLog.NORMAL);

                                        setOcorreuErroLogin(true);
                                        lsLogin = ERRO_LOGIN.ToString();
                                    }
                                }
                                else
                                {
                                    setOcorreuErroLogin(true);
                                    lsLogin = ERRO_LOGIN.ToString();
                                }
                            }
                            else
                            {
                                setOcorreuErroLogin(true);
                                lsLogin = ERRO_LOGIN.ToString();
                            }
                        }
                        else
                        {
                            lbRetorno = true;
                        }
                    }

                    // The wait value is set only on these normal paths; the exception handlers
                    // below leave it as it was. A user with invalid credentials gets no log line
                    // here, only the error flag.
                    if (lbRetorno)
                    {
                        this.setTempoEsperaMono(TEMPO_THREADMONO_SUCESSO);
                    }
                    else
                    {
                        setOcorreuErroLogin(true);

                        if (lOnvioCredentialsUsuario == null || lOnvioCredentialsUsuario != null && lOnvioCredentialsUsuario.validCredentials)
                        {
                            iGravaLog.gravarLog("Problema durante a requisição login.", GravaLog.NORMAL, GravaLog.ERRO);
                        }
                        this.setTempoEsperaMono(TEMPO_THREADMONO_ERRO);
                    }
                }
                catch (SolbenorSendDataException e)
                {
                    setOcorreuErroLogin(true);

                    iGravaLog.gravarLog("Erro ao fazer login: " + e.Message + " - " + e.StackTrace, GravaLog.NORMAL);

                    lsLogin = ERRO_LOGIN.ToString();

                    // A 401 means the stored credentials were rejected, so the user is marked
                    // invalid before the error status is written.
                    if (e.resultStatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        marcarUsuarioErroLogin(lOnvioCredentialsUsuario);
                    }
                }
                catch (TLSException ex)
                {
                    setOcorreuErroLogin(true);
                    iGravaLog.gravarLog(ex.Message
                        .Replace("%mensagem_ambiente%", "Ocorreu um erro de conexão na comunicação com o ONVIO Atendimento"));
                }
                catch (Exception ex)
                {
                    setOcorreuErroLogin(true);
                    iGravaLog.gravarLog("Erro ao fazer login: " + ex.Message + " - " + ex.StackTrace, GravaLog.NORMAL);
                }
                finally
                {
                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);

                    try
                    {
                        // An empty lsLogin (a reused token, or an exception before any outcome)
                        // skips the concurrency update. Example: a new successful login writes "1"
                        // to column 4 by default. A failure while writing it turns the result into
                        // false, even after a successful login.
                        if (!String.IsNullOrEmpty(lsLogin))
                        {
                            ControleConcorrencia lControleConcorrencia = new ControleConcorrencia(iConexao);
                            lControleConcorrencia.atualizaTabelaConcorrencia(getColunaStatusLoginAtendimento(), lsLogin, "");
                        }
                    }
                    catch (Exception e)
                    {
                        iGravaLog.gravarLog("Erro ao inserir o controle de concorrência: " + e.Message + " - " + e.StackTrace, GravaLog.NORMAL);
                        lbRetorno = false;
                    }


                    // Released last so that another login can start; if this step were skipped,
                    // every later call would return false at once.
                    setRealizandoLogin(false);
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// Finds the chain id header by name, ignoring case, and returns Guid.Empty when it is
        /// absent. A value not in GUID form makes the Guid constructor throw FormatException.
        /// </summary>
        protected Guid getChainId(RequisicaoRESTFulResposta aResposta)
        {
            System.Guid uid = Guid.Empty;

            foreach (var item in aResposta.Headers)
            {
                if (item.Key.Equals(HEADER_CHAIN_ID, StringComparison.InvariantCultureIgnoreCase))
                {
                    uid = new Guid(item.Value.ToString());
                    break;
                }
            }

            return uid;
        }


    }
}
