/*
 * Sends JSON requests to the LGPD Receita Integra API with a token from the base service, and
 * separately confirms a request by its id. ApiService gets the token with GetToken, sends through
 * SendRequest and reports success only for 200 or 202. A 401 goes to RetryUnauthorized, which may
 * renew the token once and re-enter ApiService with renewal turned off. ConfirmRequest builds its
 * own PUT through the request factory and treats 200, 202 and 204 as success. It logs every
 * failure, including exceptions, and returns false.
 */
using apiReceitaIntegra.Enums;
using apiReceitaIntegra.Models;
using atendimento.Enums;
using System;
using System.Net;

namespace apiReceitaIntegra.Repository.Lgpd
{
    /// <summary>
    /// Serviço para chamadas de API da Receita Integra
    /// </summary>
    public class ReceitaIntegraLgpdDeclaracaoApiService : ReceitaIntegraApiService
    {
        private const string InvalidCredentialsMessage = "Erro realizando login: Credenciais do usuário estão inválidas. Solicite ao usuário GERENTE que as informe corretamente em seu cadastro.";

        public ReceitaIntegraHttpResult ApiService(string endPointURL, string jsonMessage, CallReceitaIntegraApiRequest.EMethod methodType = CallReceitaIntegraApiRequest.EMethod.POST, bool renewToken = false)
        {
            ReceitaIntegraHttpResult clsHttpResult = GetToken();

            if (!clsHttpResult.Result)
            {
                return clsHttpResult;
            }

            // A missing Content, or a Content that is not a token, becomes a failed result instead
            // of an InvalidCastException.
            Models.Lgpd.Token clsToken = clsHttpResult.Content as Models.Lgpd.Token;

            if (clsToken == null)
            {
                clsHttpResult.Result = false;
                return clsHttpResult;
            }

            clsHttpResult = SendRequest(ApiServiceType.ReceitaIntegraLgpd, methodType, clsToken, endPointURL, jsonMessage, "UTF-8", "application/json");

            if (!clsHttpResult.Result)
            {
                return clsHttpResult;
            }

            // The reset happens as soon as the transport reports the request as sent, before any
            // status is examined, so a 401 retry also runs after it.
            SetAttempts(0);

            CallReceitaIntegraApiResponse response = clsHttpResult.Content as CallReceitaIntegraApiResponse;

            if (response == null)
            {
                clsHttpResult.Result = false;
                return clsHttpResult;
            }

            if (response.StatusCode() == HttpStatusCode.Unauthorized)
            {
                return RetryUnauthorized(endPointURL, jsonMessage, methodType, renewToken, clsToken, clsHttpResult);
            }

            // Unlike IsSuccessStatus, this treats 204 No Content as a failure.
            clsHttpResult.Result = response.StatusCode() == HttpStatusCode.OK || response.StatusCode() == HttpStatusCode.Accepted;

            return clsHttpResult;
        }

        /// <summary>
        /// Confirma a solicitação informada
        /// </summary>
        /// <param name="requestId">Identificador da solicitação</param>
        /// <returns>Flag de sucesso.</returns>
        public bool ConfirmRequest(string requestId)
        {
            try
            {
                ReceitaIntegraHttpResult clsHttpResult = GetToken();
                // The cast uses as, so a failed token lookup yields null and both conditions are
                // checked in one test.
                Models.Lgpd.Token clsToken = clsHttpResult.Content as Models.Lgpd.Token;

                if (!clsHttpResult.Result || clsToken == null)
                {
                    Loggers.WriteLog(string.Concat("ERRO AO CONFIRMAR A SOLICITAÇÃO ", requestId, ": TOKEN NÃO OBTIDO."), 1, 0, SolutionCodes.None);
                    return false;
                }

                // The id is inserted into the path by text replacement, so id 123 gives
                // solicitacoes/123/confirmacao. No body is set on this request.
                CallReceitaIntegraApiRequest request = new CallReceitaIntegraApiRequestFactory().Create(ApiServiceType.ReceitaIntegraLgpd, "solicitacoes/<id>/confirmacao".Replace("<id>", requestId), CallReceitaIntegraApiRequest.EMethod.PUT, clsToken.AccessToken);
                request.SetContentType("application/json");
                request.SetHeaders(ReceitaIntegraHeaders.Default());

                CallReceitaIntegraApiResponse response = request.Execute("UTF-8");

                if (IsSuccessStatus(response))
                {
                    return true;
                }

                // A null response is logged as SEM RESPOSTA instead of a status code.
                Loggers.WriteLog(string.Concat("ERRO AO CONFIRMAR A SOLICITAÇÃO ", requestId, ". HTTPSTATUSCODE: ", response != null ? response.StatusCode().ToString() : "SEM RESPOSTA"), 1, 0, SolutionCodes.None);
                return false;
            }
            catch (Exception ex)
            {
                Loggers.WriteLog(string.Concat("FALHA AO CONFIRMAR A SOLICITAÇÃO ", requestId, " || EXCEÇÃO: ", ex.Message), 1, 0, SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// Renova o token e refaz a chamada quando permitido
        /// </summary>
        private ReceitaIntegraHttpResult RetryUnauthorized(string endPointURL, string jsonMessage, CallReceitaIntegraApiRequest.EMethod methodType, bool renewToken, Models.Lgpd.Token clsToken, ReceitaIntegraHttpResult clsHttpResult)
        {
            // With renewal off, the 401 result is returned as failed. This is what ends the single
            // retry made at the end of this method.
            if (!renewToken)
            {
                clsHttpResult.Result = false;
                return clsHttpResult;
            }

            // The token is cleared and marked expired first, and its RefreshToken is then read
            // from the same cleared object.
            clsToken.Clear();
            SetTokenExpired(true);

            // A user cancellation is handled like a failed renewal: it gets ErrorCode -2 and the
            // invalid-credentials message.
            if (PlatformDataSingleton.UserCancelationToken || !RenewToken(clsToken.RefreshToken))
            {
                clsHttpResult.Result = false;
                clsHttpResult.ErrorCode = -2;
                SetInvalidCredentialsStatus();

                return clsHttpResult;
            }

            // Passing renewToken false limits the retry to one extra call.
            return ApiService(endPointURL, jsonMessage, methodType, false);
        }

        /// <summary>
        /// Informa o erro de credenciais inválidas no status do processo
        /// </summary>
        private void SetInvalidCredentialsStatus()
        {
            // When ProcessStatus is null, only ErrorCode and Result report the failure.
            if (ProcessStatus == null)
            {
                return;
            }

            ProcessStatus.SetErrorTitle("Falha de autenticação");
            ProcessStatus.SetErrorMessage(InvalidCredentialsMessage);
        }

        /// <summary>
        /// Accepts 200, 202 and 204. A null response counts as failure.
        /// </summary>
        private static bool IsSuccessStatus(CallReceitaIntegraApiResponse response)
        {
            if (response == null)
            {
                return false;
            }

            return response.StatusCode() == HttpStatusCode.OK || response.StatusCode() == HttpStatusCode.Accepted || response.StatusCode() == HttpStatusCode.NoContent;
        }
    }
}
