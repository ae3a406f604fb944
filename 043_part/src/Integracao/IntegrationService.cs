/*
 * Sends lists of records to a web service as JSON, one POST body per record, using a bearer token
 * obtained beforehand. Authenticate must run first, because it alone fills the authorization text
 * that CreateHeaders, the Send overloads and ValidateToken put in their headers. Each Send
 * overload builds its headers once, then serializes and sends every item through SendWithRetry.
 * Items that still fail are logged by entity label and id, and the loop moves on. ValidateToken
 * checks the stored token against a validation route and returns its verdict.
 */
using Autenticacao;
using ConexoesDBODBC.Sybase;
using Modelos;
using Newtonsoft.Json;
using Rest;
using System;
using System.Collections.Generic;
using System.Text;
using atendimento.Enums;

namespace Integracao
{
    public class IntegrationService
    {
        private MultiConexaoSybase connection;

        /// <summary>
        /// Assigned only in Authenticate, so it is null until that first call and afterwards holds
        /// the token prefix followed by either the received token or the default value.
        /// </summary>
        private string authorization;

        private Logger Logger { get; set; }

        private WebServiceClient WebService { get; set; }

        public IntegrationService(Logger logger, MultiConexaoSybase connection, string serviceUrl)
        {
            Logger = logger;
            this.connection = connection;
            WebService = new WebServiceClient(serviceUrl);
        }

        #region Public Methods

        /// <summary>
        /// Reads authorization at call time, so headers built before a later Authenticate keep the
        /// older token.
        /// </summary>
        public RequestHeaders CreateHeaders()
        {
            RequestHeaders headers = new RequestHeaders();

            headers.Add(Recursos.Textos.ContentType(), Recursos.Textos.ApplicationJson());
            headers.Add(Recursos.Textos.Authorization(), authorization);

            return headers;
        }

        /// <summary>
        /// Makes at most five attempts and stops at the first success. For example, if every send
        /// fails, attempts climbs from 1 to 5, the loop exits when it reaches 5, and the fifth
        /// failed result is returned.
        /// </summary>
        private Result SendWithRetry(string path, string body, RequestHeaders headers)
        {
            Result result = new Result(false);
            int attempts = 0;

            do
            {
                result = WebService.Send(path, body, headers, true);

                if (result.IsSuccess())
                {
                    break;
                }

                attempts++;
            }
            while (attempts < 5);

            return result;
        }

        /// <summary>
        /// Nothing is returned and no exception is raised for a failed item; a failure only adds a
        /// log line, so the remaining items are still sent.
        /// </summary>
        public void Send(List<ItemA> items)
        {
            Result result = new Result(false);
            string json;
            RequestHeaders headers = CreateHeaders();

            foreach (ItemA item in items)
            {
                json = JsonConvert.SerializeObject(item);
                result = SendWithRetry(Recursos.Textos.PathItemA(), json, headers);

                if (!result.IsSuccess())
                {
                    LogFailure(Recursos.Textos.LabelItemA(), Convert.ToInt32(item.Id), result.Message());
                }
            }
        }

        /// <summary>
        /// Same flow as the ItemA overload, with the ItemB path and label.
        /// </summary>
        public void Send(List<ItemB> items)
        {
            Result result = new Result(false);
            string json;
            RequestHeaders headers = CreateHeaders();

            foreach (ItemB item in items)
            {
                json = JsonConvert.SerializeObject(item);
                result = SendWithRetry(Recursos.Textos.PathItemB(), json, headers);

                if (!result.IsSuccess())
                {
                    LogFailure(Recursos.Textos.LabelItemB(), Convert.ToInt32(item.Id), result.Message());
                }
            }
        }

        public void Send(List<ItemC> items)
        {
            Result result = new Result(false);
            string json;
            RequestHeaders headers = CreateHeaders();

            foreach (ItemC item in items)
            {
                json = JsonConvert.SerializeObject(item);
                result = SendWithRetry(Recursos.Textos.PathItemC(), json, headers);

                if (!result.IsSuccess())
                {
                    LogFailure(Recursos.Textos.LabelItemC(), Convert.ToInt32(item.Id), result.Message());
                }
            }
        }

        public void Send(List<ItemD> items)
        {
            Result result = new Result(false);
            string json;
            RequestHeaders headers = CreateHeaders();

            foreach (ItemD item in items)
            {
                json = JsonConvert.SerializeObject(item);
                result = SendWithRetry(Recursos.Textos.PathItemD(), json, headers);

                if (!result.IsSuccess())
                {
                    LogFailure(Recursos.Textos.LabelItemD(), Convert.ToInt32(item.Id), result.Message());
                }
            }
        }

        public void Send(List<ItemE> items)
        {
            Result result = new Result(false);
            string json;
            RequestHeaders headers = CreateHeaders();

            foreach (ItemE item in items)
            {
                json = JsonConvert.SerializeObject(item);
                result = SendWithRetry(Recursos.Textos.PathItemE(), json, headers);

                if (!result.IsSuccess())
                {
                    // Unlike the other overloads, the id is passed straight through without
                    // Convert.ToInt32.
                    LogFailure(Recursos.Textos.LabelItemE(), item.Id, result.Message());
                }
            }
        }

        /// <summary>
        /// The log line is the failure prefix, the entity label, an underscore, the id, a separator
        /// and the service message, in that order.
        /// </summary>
        private void LogFailure(string entity, int id, string message)
        {
            StringBuilder text = new StringBuilder();

            text.Append(Recursos.Textos.FailurePrefix() + entity + Recursos.Textos.Underscore() + id.ToString() + Recursos.Textos.Separator() + message);

            Logger.Log(text.ToString(), 1, 0, SolutionCodes.None);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Requests a JWT using the fixed authorization from JwtSettings and an empty-default body.
        /// On success the token is read from the response's JSON. On failure the error is logged,
        /// and authorization still becomes the prefix plus the default value, replacing any earlier
        /// token.
        /// </summary>
        public Result Authenticate()
        {
            Result result = new Result(false);
            RequestHeaders headers = new RequestHeaders();
            string token = Recursos.Textos.DefaultValue();
            string path = Recursos.Textos.AuthenticationPath() + JwtSettings.Route();

            headers.Add(Recursos.Textos.ContentType(), Recursos.Textos.AuthenticationContentType());
            headers.Add(Recursos.Textos.Authorization(), JwtSettings.Authorization());

            result = WebService.Send(path, Recursos.Textos.DefaultValue(), headers, true);

            if (result.IsSuccess())
            {
                token = JsonConvert.DeserializeObject<JwtResponse>(result.Message()).Token;
            }
            else
            {
                Logger.Log(Recursos.Textos.FailedToGetJwt() + result.Message(), 1, 0, SolutionCodes.None);
            }
            authorization = Recursos.Textos.TokenPrefix() + token;

            return result;
        }

        /// <summary>
        /// Returns false whenever the validation request fails; otherwise it returns the Valid flag
        /// parsed from the response body.
        /// </summary>
        public bool ValidateToken()
        {
            Result result = new Result(false);
            string path = Recursos.Textos.ValidationPath() + RestConstants.ValidationRoute;
            bool valid = false;
            RequestHeaders headers = new RequestHeaders();

            headers.Add(Recursos.Textos.ContentType(), Recursos.Textos.ApplicationJson());
            headers.Add(Recursos.Textos.Authorization(), authorization);

            result = WebService.Send(path, Recursos.Textos.DefaultValue(), headers);

            if (result.IsSuccess())
            {
                valid = JsonConvert.DeserializeObject<ValidationResponse>(result.Message()).Valid;
            }

            return valid;
        }
        #endregion Private Methods
    }
}
