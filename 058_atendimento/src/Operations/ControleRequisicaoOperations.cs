/*
 * Sends one REST request to the Operations endpoint and maps its HTTP status to a GeneralReturns
 * value, leaving the request body, the response parsing, the status handling and the HTTP verb to
 * subclasses. SendRequest builds the JSON first, then logs in, then repeats PerformRequest until
 * the subclass's HandleRequestResult stops asking for a retry. Each PerformRequest fetches the
 * user's credentials, calls executarRequisicaoRest, logs the JSON sent and received, and runs
 * DisassembleResponse before the status code is handed back. A legacy flag set in the constructor
 * sends every session and user lookup to the legacy DA classes or their static fields instead of
 * the base class.
 */
#region Imports Directives

using System;
using System.Net;
using System.Windows.Forms.VisualStyles;
using atendimento.AtendimentoOnvio;
using atendimento.AtendimentoOnvio.Dto;
using atendimento.AtendimentoOnvio.OnvioDALegado;
using atendimento.Controle;
using atendimento.Enums;
using atendimento.Solbenor;
using atendimento.Operations.Payload;
using Newtonsoft.Json;
using static atendimento.RequisicaoRESTFul;
using ConexoesDBODBC;
using atendimento;
using atendimento.AtendimentoSolbenor;
using atendimento.AtendimentoSolbenor.SolbenorDALegado;

#endregion

namespace atendimento.Operations
{
    public abstract class ControleRequisicaoOperations : ControleRequisicaoOnvioBase
    {
        #region Structs

        #endregion

        #region Variables

        private ArgumentosThread iArgumentosThread;
        /// <summary>
        /// When true, each session, user and login-state override below reads or writes the legacy
        /// DA classes and their static fields instead of the base implementation.
        /// </summary>
        private bool ibLegacy;

        #endregion

        #region Constants

        public const int RETRY_AFTER_DEFAULT = 300;


        /// <summary>
        /// Compared with the attempt counter after it is incremented, so a run of 503 replies
        /// allows four requests in all: attempts 1, 2 and 3 retry and attempt 4 stops.
        /// </summary>
        protected const int MAX_REQUEST_ATTEMPTS_WITH_SERVICE_UNAVALIABLE = 3;

        #endregion

        #region Abstract methods

        protected abstract bool AssembleJson(out string asJson);

        protected abstract bool DisassembleResponse(RequisicaoRESTFulResposta aResponse);

        protected abstract GeneralReturns HandleRequestResult(HttpStatusCode aRequestResult, int aiAttempts, out bool abRetry);

        protected abstract EMethod GetMethod();

        #endregion

        #region Properties

        /// <summary>
        /// Filled by DisassembleResponse from the Retry-After header (0 when the header is absent)
        /// and forced to 1 on a 503; SendRequest copies it out after each handled reply, and it is
        /// used as seconds when the next check time is scheduled.
        /// </summary>
        protected int iiRetryAfter { get; set; }

        #endregion

        #region public Methods
        /// <summary>
        /// Each override from here on picks the legacy store or the base class by the same flag, so
        /// the login wait loop and the retry logic behave the same in both modes.
        /// </summary>
        public override SolbenorCredentialsUsuario getUsuarioSupervisor()
        {
            if (ibLegacy)
            {
                return new ControleSessoesSolbenorDALegado().getUsuarioSupervisor();
            }
            return base.getUsuarioSupervisor();
        }
        protected override SolbenorCredentialsUsuario getUsuario()
        {
            if (ibLegacy)
            {
                return new ControleSessoesSolbenorDALegado().getUsuario(this.iDadosAcaoOnvio.iiCodigoUsuario);
            }
            return base.getUsuario();
        }
        protected override GeneralReturns carregarUsuarios(int aiCodigoUsuario = 0)
        {
            if (ibLegacy)
            {
                return new ControleSessoesSolbenorDALegado().carregarUsuarios(this.iConexao, aiCodigoUsuario);               
            }
            return base.carregarUsuarios(0);
        }
        protected override SolbenorCredentialsUsuario getUsuario(int aiCodigoUsuario)
        {
            if (ibLegacy)
            {
                return new ControleSessoesSolbenorDALegado().getUsuario(aiCodigoUsuario);               
            }
            return base.getUsuario(aiCodigoUsuario);
        }
        protected override void setOcorreuErroLogin(bool aOcorreuErroLogin)
        {
            if (ibLegacy)
            {
                ControleErroDALegado.ibOcorreuErroLogin = aOcorreuErroLogin;
                return;
            }
            base.setOcorreuErroLogin(aOcorreuErroLogin);
        }
        protected override bool isRealizandoLogin()
        {
            if (ibLegacy)
            {
                return DadosSessaoDALegado.ibRealizandoLogin;                
            }
            return base.isRealizandoLogin();
        }
        protected override void setRealizandoLogin(bool aRealizandoLogin)
        {
            if (ibLegacy)
            {
                DadosSessaoDALegado.ibRealizandoLogin = aRealizandoLogin;
                return;
            }
            base.setRealizandoLogin(aRealizandoLogin);
        }
        protected override void setTempoEsperaMono(long aTempoEsperaMono)
        {
            if (ibLegacy)
            {
                DadosSessaoDALegado.ilTempoEsperaMono = aTempoEsperaMono;
                return;
            }
            base.setTempoEsperaMono(aTempoEsperaMono);
        }
        protected override void marcarUsuarioErroLogin(MultiConexaoSybase aConexao, SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            if (ibLegacy)
            {
                new ControleSessoesSolbenorDALegado().marcarUsuarioErroLogin(aConexao, aOnvioCredentialsUsuario);
                return;
            }
            base.marcarUsuarioErroLogin(aConexao, aOnvioCredentialsUsuario);
        }
        protected override int getColunaStatusLoginAtendimento()
        {
            if (ibLegacy)
            {
                // In legacy mode the login status column is the fixed index 10 instead of the base
                // class value.
                return 10;
            }
            return base.getColunaStatusLoginAtendimento();
        }
        

        /// <summary>
        /// Stores everything PerformRequest, PerformLogin and WaitLogin need; no request is sent
        /// until SendRequest is called.
        /// </summary>
        public ControleRequisicaoOperations(bool abLegacy, DadosAcaoOnvio aDadosAcaoOnvio, MultiConexaoSybase aConexao, ControleStatusGrupos aControleStatusGrupos, GravaLog aGravaLog, ArgumentosThread aArgumentosThread)
        {
            ibLegacy = abLegacy;
            iDadosAcao = aDadosAcaoOnvio;
            iConexao = aConexao;
            iControleStatusGrupo = aControleStatusGrupos;
            iGravaLog = aGravaLog;
            iArgumentosThread = aArgumentosThread;
        }

        public GeneralReturns SendRequest()
        {
            return SendRequest(out _);
        }

        /// <summary>
        /// Flow: AssembleJson, then PerformLogin, then a loop of PerformRequest and
        /// HandleRequestResult; when the JSON cannot be built nothing is sent and None is returned,
        /// and when login fails the result is InvalidLogin.
        /// </summary>
        public GeneralReturns SendRequest(out int aiRetryAfter)
        {
            var loResult = GeneralReturns.None;
            // Stays 300 unless at least one reply reaches HandleRequestResult, which replaces it
            // with iiRetryAfter.
            aiRetryAfter = 300;

            if (AssembleJson(out var lsJson))
            {
                var liAttempts = 0;
                var lbRetry = false;
                if (PerformLogin())
                {
                    do
                    {
                        var loReturn = PerformRequest(lsJson);
                        // A failed transport or parse ends the loop, keeping the last result.
                        if (loReturn.sucesso)
                        {
                            // PerformRequest puts the HTTP status code in codigoAdicional only
                            // once the response was parsed, so this cast always sees a real status
                            // code.
                            var laStatusCode = (HttpStatusCode)(int)loReturn.codigoAdicional;
                            liAttempts++;
                            loResult = HandleRequestResult(laStatusCode, liAttempts, out lbRetry);
                            // Only a 503 that will be retried waits one minute before the next
                            // attempt; a 401 retry goes again at once, after the new login made
                            // inside HandleRequestResult.
                            if (lbRetry && laStatusCode == HttpStatusCode.ServiceUnavailable)
                            {
                                WaitMinute(1);
                            }
                            aiRetryAfter = iiRetryAfter;
                        }
                        else
                        {
                            lbRetry = false;
                        }
                    } while (lbRetry);
                }
                else
                {
                    loResult = GeneralReturns.InvalidLogin;
                }
            }

            return loResult;
        }

        protected bool GetUserCredentials(out SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            aOnvioCredentialsUsuario = null;
            var loGetCredentials = getOnvioCredentialsUsuario(this.iDadosAcaoOnvio);
            if (loGetCredentials.sucesso)
            {
                aOnvioCredentialsUsuario = (SolbenorCredentialsUsuario)loGetCredentials.objetoAdicional;
            }

            return loGetCredentials.sucesso;
        }

        protected Retorno PerformRequest(string asParameterJson)
        {
            // Starts as a failure with code -1 and no object; without credentials this is returned
            // as is, and SendRequest then leaves its loop.
            var loReturn = new Retorno(false);
            loReturn.codigoAdicional = -1;
            loReturn.objetoAdicional = null;
            if (GetUserCredentials(out var loCredentials))
            {
                // The endpoint comes from the overridable getEndpointDadosTabela, which lets the
                // polling subclass send a GET to the stored operation location instead of the
                // table endpoint.
                loReturn = executarRequisicaoRest(SolbenorEnvironment.baseAddress, GetMethod(), loCredentials,
                    getEndpointDadosTabela(this.iDadosAcaoOnvio), asParameterJson, string.Empty, "application/json");
                if (loReturn.sucesso)
                {
                    if (asParameterJson != string.Empty)
                    {
                        iGravaLog.gravarLog("Json enviado : " + asParameterJson + "\n Ação : " + iDadosAcaoOnvio.ilCodigoAcao, 1, 0);
                    }
                    var loResp = (RequisicaoRESTFulResposta)loReturn.objetoAdicional;
                    // Runs before the status code is copied so that the subclass has already
                    // stored headers such as Retry-After and operation-location when
                    // HandleRequestResult reads them.
                    if (DisassembleResponse(loResp))
                    {
                        if (loResp.Conteudo != string.Empty)
                        {
                            iGravaLog.gravarLog("Json recebido : " + loResp.Conteudo + "\n Ação : " + iDadosAcaoOnvio.ilCodigoAcao, 1, 0);
                        }
                        loReturn.codigoAdicional = (int)loResp.StatusCode;
                    }
                    else
                        loReturn.sucesso = false;
                    // The chain id is read from the response whether or not parsing succeeded.
                    this.iDadosAcaoOnvio.iGuidChain = getChainId(loResp);
                }
            }
            
            return loReturn;
        }

        /// <summary>
        /// Returns false without waiting when ControleLogin does not let this thread log in;
        /// otherwise it waits out any login already running and then logs in, forcing a new login
        /// when abRefazerLogin is true.
        /// </summary>
        protected bool PerformLogin(bool abRefazerLogin = false)
        {
            if (ControleLogin.verificaThreadPodeLogar(DestinationType.OnvioViaOperations, this.iConexao))
            {
                WaitLogin();
                return efetuarLogin(DestinationType.OnvioViaOperations, abRefazerLogin);
            }

            return false;
        }

        protected void WaitMinute(int aiMinutes)
        {
            // Converts minutes to milliseconds, so WaitMinute(1) blocks this thread for 60000 ms.
            System.Threading.Thread.Sleep(aiMinutes * 60 * 1000);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Polls while another login is running and marks the group as WaitingLogin on each pass;
        /// after a login error it waits in one-second steps, otherwise in five-second steps.
        /// </summary>
        private void WaitLogin()
        {
            while (isRealizandoLogin())
            {
                if (iControleStatusGrupo != null)
                {
                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WaitingLogin);
                }

                if (isOcorreuErroLogin())
                {
                    var loRandom = new Random();
                    // Next(10, 30) gives 10 to 29, and the loop runs liTime + 1 times, so the wait
                    // is 11 to 30 seconds; it ends early when the thread is told to stop or the
                    // login error clears.
                    var liTime = loRandom.Next(10, 30);
                    for (int liX = 0; liX <= liTime; liX++)
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (this.iArgumentosThread.ibParar || !isOcorreuErroLogin())
                        {
                            break;
                        }
                    }
                }
                else
                {
                    System.Threading.Thread.Sleep(5000);
                }
            }
        }

        /// <summary>
        /// Takes the time from the database, not the local clock, plus the given seconds; with a
        /// Retry-After of 120 the next check is database time plus two minutes.
        /// </summary>
        protected DateTime AddSecondsUsingDatabaseDatetime(int aiSegundosIncrementar = 0)
        {
            var loBuscaHoraBanco = new InteracaoBanco(this.iConexao);
            return loBuscaHoraBanco.GetDatabaseDateTime(aiSegundosIncrementar);
        }
        #endregion
    }

}
