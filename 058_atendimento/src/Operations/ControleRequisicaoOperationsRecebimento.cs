/*
 * Polls an asynchronous operation with a GET to the location saved when the data was sent. A 200
 * body is read as the operation DTO; other bodies become error data, and Retry-After schedules the
 * next check. Operations still queued or running give ProcessingNotStarted, and finished ones,
 * whether succeeded or failed, have their inner payload checked by a ValidacaoPayload chosen for
 * the action's table.
 */
#region Imports Directives

using System;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.CompilerServices;
using atendimento.AtendimentoOnvio;
using atendimento.AtendimentoOnvio.Dto;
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
    public class ControleRequisicaoOperationsRecebimento : ControleRequisicaoOperations
    {
        #region Properties

        /// <summary>
        /// Set by DisassembleResponse only on a 200 reply; HandleRequestResult reads its status and
        /// data in the OK branch.
        /// </summary>
        protected OperationDto iOperationDto { get; set; }

        #endregion

        #region Variables

        #endregion

        #region Constants

        #endregion

        #region public Methods

        public ControleRequisicaoOperationsRecebimento(bool abLegacy, DadosAcaoOnvio aDadosAcaoOnvio, MultiConexaoSybase aConexao, ControleStatusGrupos aControleStatusGrupos, GravaLog aGravaLog, ArgumentosThread aArgumentosThread)
            : base(abLegacy, aDadosAcaoOnvio, aConexao, aControleStatusGrupos, aGravaLog, aArgumentosThread)
        {

        }

        #endregion

        #region Overrides

        protected override bool AssembleJson(out string asJson)
        {
            asJson = string.Empty;
            return true;
        }

        /// <summary>
        /// Any exception, such as malformed JSON on a 200 or a Retry-After value that cannot be
        /// parsed, is logged together with the body and returns false, so no status handling
        /// happens for that reply.
        /// </summary>
        protected override bool DisassembleResponse(RequisicaoRESTFulResposta aResponse)
        {
            try
            {
                this.iiRetryAfter = aResponse.Headers.ContainsKey("Retry-After") ? int.Parse((string)aResponse.Headers["Retry-After"]) : 0;
                if (aResponse.StatusCode == HttpStatusCode.OK)
                    this.iOperationDto = JsonConvert.DeserializeObject<OperationDto>(aResponse.Conteudo);
                else
                {
                    DadosErroOnvio loErro = null;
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
                this.iGravaLog.gravarLog("Erro ao realizar transformação do retorno da consulta de registro: " + loException.Message + ". Conteúdo: " + aResponse.Conteudo, 1L, 0L);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Points the request at the operation location stored by the send step instead of the
        /// table endpoint.
        /// </summary>
        public override string getEndpointDadosTabela(DadosAcaoOnvio aDadosAcaoOnvio)
        {
            return aDadosAcaoOnvio.iOperationLocation;
        }

        protected override EMethod GetMethod()
        {
            return EMethod.GET;
        }

        protected override GeneralReturns HandleRequestResult(HttpStatusCode aRequestResult, int aiAttempts, out bool abRetry)
        {
            // Starts as Success; a 401 returns InvalidLogin, or None while it is retried after a
            // new login.
            GeneralReturns loResult = GeneralReturns.Success;
            abRetry = false;
            switch (aRequestResult)
            {
                case HttpStatusCode.OK:
                    // The next check time is set on every 200, even when the operation has already
                    // finished.
                    iDadosAcaoOnvio.iDataHoraProximaConsultaOperation = AddSecondsUsingDatabaseDatetime(this.iiRetryAfter);
                    switch (this.iOperationDto.status)
                    {
                        case OperationStatus.notstarted:
                        case OperationStatus.running:
                            iDadosAcaoOnvio.gravaLog($"Ação {this.iDadosAcaoOnvio.iiCodigoUsuario} não processada pela fila do operations status atual {this.iOperationDto.status}");
                            loResult = GeneralReturns.ProcessingNotStarted;
                            break;
                        // Failed is validated like succeeded because the outcome is in the
                        // payload's own status, which ValidateResponsePayload reads.
                        case OperationStatus.succeeded:
                        case OperationStatus.failed:
                            var loValPayload = ValidacaoPayload.CreateInstance(iDadosAcaoOnvio, iConexao);
                            loResult = loValPayload.ValidateResponsePayload(this.iOperationDto);

                            break;
                    }
                    break;
                case HttpStatusCode.Unauthorized:
                    // On the first 401 it logs in again without forcing a new login, and retries
                    // only if that login succeeds.
                    abRetry = (aiAttempts == 1) ? PerformLogin(false) : false;
                    loResult = abRetry ? GeneralReturns.None : GeneralReturns.InvalidLogin;
                    break;
                case HttpStatusCode.InternalServerError:
                    // Marks the action as allowed to be sent again before scheduling the next
                    // check.
                    this.iDadosAcaoOnvio.ibPermiteReenvio = true;
                    iDadosAcaoOnvio.iDataHoraProximaConsultaOperation = AddSecondsUsingDatabaseDatetime(this.iiRetryAfter);
                    loResult = GeneralReturns.CancelProcessingWaitNextCycle;
                    break;
                case HttpStatusCode.ServiceUnavailable:
                    this.iiRetryAfter = 1;
                    loResult = GeneralReturns.CancelProcessingWaitNextCycle;
                    abRetry = aiAttempts <= MAX_REQUEST_ATTEMPTS_WITH_SERVICE_UNAVALIABLE;
                    break;
                // 404 means the stored operation location is not known to the service.
                case HttpStatusCode.NotFound:
                    loResult = GeneralReturns.OperationNotFound;
                    break;
                default:
                    loResult = GeneralReturns.AbortRequest;
                    break;
            }

            return loResult;
        }

        #endregion
    }
}
