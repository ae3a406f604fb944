/*
 * Request core for the OBT sender. It hands failed responses to ControlOBT first, builds request
 * bodies from the post, and offers a direct request helper with the robot's headers. When
 * ControlOBT handles a Forbidden response (code -106), the robot parameter is delayed and the next
 * try skips the wait; responses ControlOBT does not handle go to the base treatment.
 */
using ConexoesDBODBC.Sybase;
using System;
using atendimento.Enums;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Base;
using atendimento.AtendimentoOnvio.Custos.Banco;

namespace atendimento.AtendimentoOnvio.TAP
{
    public class URLShortDatabaseOBT_RobotDelete : AbstractURLShort
    {
        protected override void Treatment(WebRequestResult pWebRequestResult, HTTPServiceResult pHttpServiceResult, ParameterWebhookRobot pParameterWebhookRobot)
        {
            // A new ControlOBT on this core's connection is built for each response.
            ControlOBT controlOBT = new ControlOBT(SybaseConnection());

            if (controlOBT.Treatment(pWebRequestResult, pHttpServiceResult, PostInClearDatabase()))
            {
                // The other handled codes (-102, -105) need no further action here.
                if (pWebRequestResult.ErrorCode() == -106L) //Forbidden
                {
                    pParameterWebhookRobot.Delay();
                    SetTryWithoutDelay(true);
                }
            }
            else
            {
                base.Treatment(pWebRequestResult, pHttpServiceResult, pParameterWebhookRobot);
            }
        }

        /// <summary>
        /// Deletes get the post's webhook URL. Other actions get the event definition with the
        /// notice and user id placeholders filled, and a null post gives an empty string. A post
        /// that is not an AbstractPostInClearDatabase makes the cast throw.
        /// </summary>
        public override string UpdateBodyRequisicao(AbstractPost pPost)
        {
            string result = string.Empty;

            if (pPost != null)
            {
                if (((AbstractPostInClearDatabase)pPost).ActionType() == ActionType.Delete)
                {
                    result = pPost.DataWebhook();
                }
                else
                {
                    result = ((AbstractPostInClearDatabase)pPost).EventDefinition().Definition().Replace(StringsValue._strNotice, ((AbstractPostInClearDatabase)pPost).EventDefinition().Notice().ToString())
                                              .Replace(StringsValue._strUserId, pPost.UserId().ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// Sends one request using the robot's web service, UTF-8, the configured timeout and basic
        /// headers. The result counts as successful whenever Send returns, whatever the HTTP
        /// status, so callers must inspect the HTTPServiceResult in Value. Any exception becomes a
        /// failed result carrying its message.
        /// </summary>
        public WebRequestResult SendUrlRequest(string pURLRequest, HttpService.EMethod pHTTPServiceType, string pBodyParams = "")
        {
            WebRequestResult wrResult;

            try
            {
                wrResult = GetRequestData();

                HTTPServiceResult httpServiceResult;

                // The value from GetRequestData is cast directly; a value of another type throws
                // InvalidCastException, which the catch turns into a failed result.
                ParameterWebhookRobot env = (ParameterWebhookRobot)wrResult.Value();

                HttpService httpService = _TokenEnvio.CreateHttpService(pURLRequest, pBodyParams, pHTTPServiceType, env.Webservice());
                httpService.SetEncoding(System.Text.Encoding.UTF8.BodyName);
                httpService.SetServiceType(HttpServiceTypes.Default());
                httpService.SetTimeoutMilliSeconds(StringsValue.TimeoutMilliSeconds);
                httpService.Headers().Add(SetBasicHeaders(env));
                httpServiceResult = httpService.Send(StringsValue._FormatUrlEncoded);

                wrResult = new WebRequestResult(true);
                wrResult.SetValue(httpServiceResult);
            }
            catch (Exception ex)
            {
                wrResult = new WebRequestResult(false, StringsValue._strMessage + ex.Message);
            }

            return wrResult;
        }

        /// <summary>
        /// One TokenEnvio per instance builds every HttpService for SendUrlRequest.
        /// </summary>
        private TokenEnvio _TokenEnvio = new TokenEnvio();

        public URLShortDatabaseOBT_RobotDelete() { }
    }
}
