/*
 * Request core for cost events. Failed responses go first to ClearDatabaseCore.Treatment: a
 * handled Forbidden (code -106) delays the robot parameter and allows an immediate retry, and
 * unhandled responses go to UrlShortDatabase's treatment. SendUrlRequest is the helper that
 * ClearDatabaseCore.VerificaLiberacao uses to query the batch-result endpoint.
 */
using System;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Base;
using atendimento.AtendimentoOnvio.Custos.Banco;

namespace atendimento.AtendimentoOnvio.TAP
{
    public class URLShortDatabase_EventsSend : UrlShortDatabase
    {
        protected override void Treatment(WebRequestResult pWebRequestResult, HTTPServiceResult pHttpServiceResult, ParameterWebhookRobot pParameterWebhookRobot)
        {
            // Each call builds a new ClearDatabaseCore, with its own repository and logger, on
            // this core's connection.
            ClearDatabaseCore clearDatabaseCore = new ClearDatabaseCore(SybaseConnection());

            if (clearDatabaseCore.Treatment(pWebRequestResult, pHttpServiceResult, PostInClearDatabase()))
            {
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
        /// Success here only means Send returned; the HTTPServiceResult in Value holds the status
        /// and body for the caller to check, and exceptions come back as a failed result with the
        /// message.
        /// </summary>
        public WebRequestResult SendUrlRequest(string pURLRequest, HttpService.EMethod pHTTPServiceType, string pBodyParams = "")
        {
            WebRequestResult wrResult;

            try
            {
                wrResult = GetRequestData();

                HTTPServiceResult httpServiceResult;

                // A request data value of another type makes this cast throw, and the catch
                // reports that as a failure.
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

        private TokenEnvio _TokenEnvio = new TokenEnvio();

        public URLShortDatabase_EventsSend() { }
    }
}
