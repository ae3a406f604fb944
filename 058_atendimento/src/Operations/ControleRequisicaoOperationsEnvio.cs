/*
 * Sends a record's data to Operations and records where the asynchronous result can later be
 * polled. The JSON comes from a select built for the current action; the response headers give the
 * operation location and the Retry-After delay, and any body is kept as error data. A 202 stores
 * that location together with the time of the next check, which the receiving request later uses
 * as its endpoint.
 */
#region Imports Directives

using System;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.CompilerServices;
using atendimento.AtendimentoOnvio;
using atendimento.Enums;
using atendimento.Solbenor;
using atendimento.Operations.Payload;
using Newtonsoft.Json;
using static atendimento.RequisicaoRESTFul;
using ConexoesDBODBC;
using atendimento;



#endregion

namespace atendimento.Operations
{
    public class ControleRequisicaoOperationsEnvio : ControleRequisicaoOperations
    {
        #region Variables


        #endregion

        #region Constants

        #endregion

        #region Properties

        protected string isOperationLocation { get; set; }
        #endregion

        #region public Methods

        public ControleRequisicaoOperationsEnvio(bool abLegacy, DadosAcaoOnvio aDadosAcaoOnvio, MultiConexaoSybase aConexao, ControleStatusGrupos aControleStatusGrupos, GravaLog aGravaLog, ArgumentosThread aArgumentosThread)
            : base(abLegacy, aDadosAcaoOnvio, aConexao, aControleStatusGrupos, aGravaLog, aArgumentosThread)
        {

        }

        #endregion

        #region Overrides

        /// <summary>
        /// The select is built from the action data first, and its text is the input for
        /// MontarJson; any result other than Success stops SendRequest before login.
        /// </summary>
        protected override bool AssembleJson(out string asJson)
        {
            ControleXmlOnvio loMontaJson = new ControleXmlOnvio();
            ControleMontarSelectOnvio loComponenteMontarSelectOnvio = new ControleMontarSelectOnvio(this.iConexao, this.iDadosAcao);
            string lsSelects = loComponenteMontarSelectOnvio.montarSelect(false);
            loMontaJson.iConexao = this.iConexao;
            loMontaJson.iDadosAcao = iDadosAcaoOnvio;
            loMontaJson.iGravaLog = iGravaLog;
            GeneralReturns loRetorno = loMontaJson.MontarJson(lsSelects, out asJson, true);
            return loRetorno == GeneralReturns.Success;
        }

        /// <summary>
        /// Any exception here, such as a Retry-After value that int.Parse rejects, is logged and
        /// turns into false, which makes PerformRequest report failure and ends the send loop.
        /// </summary>
        protected override bool DisassembleResponse(RequisicaoRESTFulResposta aResponse)
        {
            try
            {
                // Kept on this instance and copied to the action only when the reply is 202.
                this.isOperationLocation = aResponse.Headers.ContainsKey("operation-location") ? (string)aResponse.Headers["operation-location"] : string.Empty;
                this.iiRetryAfter = aResponse.Headers.ContainsKey("Retry-After") ? int.Parse((string)aResponse.Headers["Retry-After"]) : 0;
                if (!string.IsNullOrEmpty(aResponse.Conteudo))
                {
                    DadosErroOnvio loErro = null;
                    // A non-empty body is read as the error DTO; if it is not valid JSON of that
                    // shape, the raw text is wrapped as the error message so the action still
                    // carries it.
                    try
                    {
                        iDadosAcaoOnvio.iDadosErroOnvio = JsonConvert.DeserializeObject<DadosErroOnvio>(aResponse.Conteudo);
                    }
                    catch
                    {
                        loErro = new DadosErroOnvio();
                        loErro.error = new DadosErroOnvio.Error();
                        loErro.error.message = aResponse.Conteudo;
                    }
                    if (loErro != null)
                        iDadosAcaoOnvio.iDadosErroOnvio = loErro;
                }
            }
            catch (Exception loException)
            {
                this.iGravaLog.gravarLog("Erro ao realizar transformação do retorno da consulta de registro: " + loException.Message, 1L, 0L);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only 401 on the first attempt and 503 up to the attempt limit ask for a retry; 400
        /// records an error text and any status not listed aborts the request.
        /// </summary>
        protected override GeneralReturns HandleRequestResult(HttpStatusCode aRequestResult, int aiAttempts, out bool abRetry)
        {
            GeneralReturns loResult = GeneralReturns.None;
            abRetry = false;
            switch (aRequestResult)
            {
                // Accepted means the work was queued: the operation location and the next check
                // time, database time plus Retry-After seconds, are saved on the action for the
                // later polling request.
                case HttpStatusCode.Accepted:
                    iDadosAcaoOnvio.iOperationLocation = isOperationLocation;
                    iDadosAcaoOnvio.iDataHoraProximaConsultaOperation = AddSecondsUsingDatabaseDatetime(this.iiRetryAfter);
                    loResult = GeneralReturns.Success;
                    break;
                case HttpStatusCode.BadRequest:
                    iDadosAcaoOnvio.isErro = "Erro ao enviar Request";
                    loResult = GeneralReturns.Error;
                    break;
                case HttpStatusCode.Unauthorized:
                    abRetry = false;
                    loResult = GeneralReturns.InvalidLogin;
                    // Only the first 401 forces a new login and retries with None as the interim
                    // result; a second 401 or a failed login returns InvalidLogin.
                    if (aiAttempts == 1 && PerformLogin(true))
                    {
                        loResult = GeneralReturns.None;
                        abRetry = true;
                    }
                    break;
                case HttpStatusCode.InternalServerError:
                    iDadosAcaoOnvio.iDataHoraProximaConsultaOperation = AddSecondsUsingDatabaseDatetime(this.iiRetryAfter);
                    loResult = GeneralReturns.CancelProcessingWaitNextCycle;
                    break;
                case HttpStatusCode.ServiceUnavailable:
                    // Retry-After becomes 1, so SendRequest hands 1 back to its caller, while the
                    // result tells the caller to wait for the next cycle if no retry succeeds.
                    this.iiRetryAfter = 1;
                    loResult = GeneralReturns.CancelProcessingWaitNextCycle;
                    abRetry = aiAttempts <= MAX_REQUEST_ATTEMPTS_WITH_SERVICE_UNAVALIABLE;
                    break;
                default:
                    loResult = GeneralReturns.AbortRequest;
                    break;
            }
            return loResult;
        }

        protected override EMethod GetMethod()
        {
            return iDadosAcaoOnvio.getMethodOnvio();
        }

        #endregion
    }
}
