/*
 * Sends a delete request for the current action with no body and judges it only by its HTTP status
 * code. The response body and headers are not read, so iiRetryAfter is never taken from a header
 * here.
 */
#region Imports Directives

using System.Net;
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
    public class ControleRequisicaoOperationsExclusao : ControleRequisicaoOperations
    {
        #region Properties

        #endregion

        #region Variables

        #endregion

        #region Constants

        #endregion

        #region public Methods

        public ControleRequisicaoOperationsExclusao(bool abLegacy, DadosAcaoOnvio aDadosAcaoOnvio, MultiConexaoSybase aConexao, ControleStatusGrupos aControleStatusGrupos, GravaLog aGravaLog, ArgumentosThread aArgumentosThread)
            : base(abLegacy, aDadosAcaoOnvio, aConexao, aControleStatusGrupos, aGravaLog, aArgumentosThread)
        {

        }

        #endregion

        #region Overrides

        /// <summary>
        /// Delete sends no body; the empty string also makes PerformRequest skip the sent-JSON log.
        /// </summary>
        protected override bool AssembleJson(out string asJson)
        {
            asJson = string.Empty;
            return true;
        }

        /// <summary>
        /// Always succeeds without reading the response, so every status code reaches
        /// HandleRequestResult.
        /// </summary>
        protected override bool DisassembleResponse(RequisicaoRESTFulResposta aResponse)
        {
            return true;
        }

        /// <summary>
        /// 204 No Content is the only success; 401 and 503 follow the same retry rules as the send
        /// request.
        /// </summary>
        protected override GeneralReturns HandleRequestResult(HttpStatusCode aRequestResult, int aiAttempts, out bool abRetry)
        {
            GeneralReturns loResult = GeneralReturns.None;
            abRetry = false;
            switch (aRequestResult)
            {
                case HttpStatusCode.NoContent:
                    loResult = GeneralReturns.Success;
                    break;
                case HttpStatusCode.BadRequest:
                    iDadosAcaoOnvio.isErro = "Erro ao enviar Request";
                    loResult = GeneralReturns.Error;
                    break;
                case HttpStatusCode.Unauthorized:
                    abRetry = false;
                    loResult = GeneralReturns.InvalidLogin;
                    if (aiAttempts == 1 && PerformLogin(true))
                    {
                        loResult = GeneralReturns.None;
                        abRetry = true;
                    }
                    break;
                case HttpStatusCode.InternalServerError:
                    // iiRetryAfter is never read from a header in this class, so the next check
                    // time is database time plus 0 seconds, or plus 1 if an earlier 503 on this
                    // instance set it.
                    iDadosAcaoOnvio.iDataHoraProximaConsultaOperation = AddSecondsUsingDatabaseDatetime(this.iiRetryAfter);
                    loResult = GeneralReturns.CancelProcessingWaitNextCycle;
                    break;
                case HttpStatusCode.ServiceUnavailable:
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
