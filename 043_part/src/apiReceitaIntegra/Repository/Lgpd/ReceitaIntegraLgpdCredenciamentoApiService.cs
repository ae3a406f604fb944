/*
 * Sends a JSON request to the LGPD Receita Integra API and turns the HTTP status into the result's
 * Result flag. A token comes from GetToken, the call goes through SendRequest, and the status is
 * read from the response held in Content. A 200 or 202 succeeds and any other status fails. A 401
 * can trigger one token renewal and one recursive retry when the caller allows it. The attempt
 * counter is reset after every request that the transport reported as sent.
 */
using apiReceitaIntegra.Enums;
using apiReceitaIntegra.Models;
using atendimento.Models;
using System.Net;

namespace apiReceitaIntegra.Repository.Lgpd
{
    /// <summary>
    /// Serviço para chamadas de API Credenciamento da Receita Integra
    /// </summary>
    public class ReceitaIntegraLgpdCredenciamentoApiService : ReceitaIntegraApiService
    {
        public ReceitaIntegraHttpResult ApiService(string endPointURL, string jsonMessage, CallReceitaIntegraApiRequest.EMethod methodType = CallReceitaIntegraApiRequest.EMethod.POST, bool renewToken = false)
        {
            ReceitaIntegraHttpResult clsHttpResult = GetToken();

            if (clsHttpResult.Result)
            {
                Models.Lgpd.Token clsToken = (Models.Lgpd.Token)clsHttpResult.Content;

                clsHttpResult = SendRequest(ApiServiceType.ReceitaIntegraLgpd, methodType, clsToken, endPointURL, jsonMessage, "UTF-8", "application/json");

                if (clsHttpResult.Result)
                {
                    HttpStatusCode statusCode = ((CallReceitaIntegraApiResponse)clsHttpResult.Content).StatusCode();

                    switch (statusCode)
                    {
                        case HttpStatusCode.OK:
                        case HttpStatusCode.Accepted:
                            clsHttpResult.Result = true;

                            break;
                        case HttpStatusCode.Unauthorized:
                            // Renewal runs only when the caller asks for it. The retry below
                            // passes renewToken false, so a second 401 cannot recurse again.
                            if (renewToken)
                            {
                                // The token is cleared and marked expired before renewal, and
                                // RenewToken then receives the RefreshToken read from this same
                                // cleared object.
                                clsToken.Clear();
                                SetTokenExpired(true);

                                if (!PlatformDataSingleton.UserCancelationToken && RenewToken(clsToken.RefreshToken))
                                {
                                    clsHttpResult = ApiService(endPointURL, jsonMessage, methodType, false);
                                }
                                else
                                {
                                    // ErrorCode -2 tells callers that renewal failed. A user
                                    // cancellation also lands in this branch.
                                    clsHttpResult.ErrorCode = -2;
                                    ProcessStatus.SetErrorTitle("Falha de autenticação");
                                    ProcessStatus.SetErrorMessage("Erro realizando login: Credenciais do usuário estão inválidas. Solicite ao usuário GERENTE que as informe corretamente em seu cadastro.");
                                    clsHttpResult.Result = false;
                                }
                            }

                            // This check covers two cases: a 401 with renewal turned off, where
                            // SendRequest still reported Result true, and a retry that came back
                            // 401 again. When renewal failed, Content still holds the first 401
                            // response, so Result stays false.
                            if (clsHttpResult.Content is CallReceitaIntegraApiResponse retryResponse && retryResponse.StatusCode() == HttpStatusCode.Unauthorized)
                            {
                                clsHttpResult.Result = false;
                            }

                            break;
                        default:
                            clsHttpResult.Result = false;

                            break;
                    }

                    // Runs for every response that reached the status switch, including after the
                    // retry path.
                    SetAttempts(0);
                }
            }

            return clsHttpResult;
        }
    }
}
