/*
 * Sends REST requests to a base address chosen at construction and authenticates them with one of
 * two bearer headers. The first constructor picks homologation or production from a database name
 * in the registry, and the second picks the gateway. Send wraps Execute, which builds the request
 * through CreateRequest and turns the response into a Result through ToResult. On a 401 it clears
 * the access token and retries once. That token is static, so every instance shares it;
 * EnsureAccessToken fetches it from the access-key path only while it is empty. GetGatewayData
 * follows a separate route through TokenService.
 */
using Autenticacao;
using Integracao;
using Modelos;
using Newtonsoft.Json;
using Rest;
using Servicos;
using System;
using System.Net;
using System.Text;
using atendimento.Enums;

namespace WebApi
{
    public class ApiClient : RestClientBase
    {
        /// <summary>
        /// Set once per instance by its constructor, so each client keeps its own base address.
        /// </summary>
        private string baseUrl;

        private bool enabled;

        /// <summary>
        /// When true, each authenticated request carries the credential's own token, and the shared
        /// access token is neither fetched nor sent.
        /// </summary>
        private bool useCredentialToken;

        private Credential credential;

        /// <summary>
        /// Static, so one token serves every instance; a 401 in ToResult or Send resets it to the
        /// default value, which forces the next authenticated request to fetch a new one.
        /// </summary>
        private static string AccessToken { get; set; }

        private Logger Logger { get; set; }

        /// <summary>
        /// Shared by Execute and EnsureAccessToken, so a failed token fetch leaves its result here
        /// for the request that needed the token.
        /// </summary>
        private Result LastResult { get; set; }

        public ApiClient(bool enabled, Logger logger, Credential credential)
        {
            baseUrl = GetBaseUrl();
            Logger = logger;
            LastResult = new Result(false);
            this.enabled = enabled;
            useCredentialToken = false;
            this.credential = credential;
        }
        public ApiClient(bool enabled, Logger logger, bool useCredentialToken, Credential credential)
        {
            baseUrl = GetGatewayUrl();
            Logger = logger;
            LastResult = new Result(false);
            this.enabled = enabled;
            this.useCredentialToken = useCredentialToken;
            this.credential = credential;
        }

        #region Métodos públicos web API

        public Result Delete(string path, string body = "", HeaderCollection headers = null, bool authenticate = true)
        {
            return Send(RestRequest.EMethod.DELETE, path, body, headers, authenticate);
        }

        public Result Get(string path, string body = "", HeaderCollection headers = null, bool authenticate = true)
        {
            return Send(RestRequest.EMethod.GET, path, body, headers, authenticate);
        }

        /// <summary>
        /// Only this verb exposes useGateway, which EnsureAccessToken uses to reach the access-key
        /// path on the gateway.
        /// </summary>
        public Result Post(string path, string body = "", HeaderCollection headers = null, bool authenticate = true, bool useGateway = false)
        {
            return Send(RestRequest.EMethod.POST, path, body, headers, authenticate, useGateway);
        }

        public Result Put(string path, string body = "", HeaderCollection headers = null, bool authenticate = true)
        {
            return Send(RestRequest.EMethod.PUT, path, body, headers, authenticate);
        }

        #endregion Métodos públicos web API

        #region Métodos estáticos

        /// <summary>
        /// A missing registry key leaves the default value in place, and any exception while
        /// reading it also falls back to the default. A found value is lowercased.
        /// </summary>
        internal static string GetDatabaseName()
        {
            string databaseName = Recursos.Textos.DefaultValue();

            try
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Recursos.Textos.RegistryKey()))
                {
                    if (key != null)
                    {
                        databaseName = Convert.ToString(key.GetValue(Recursos.Textos.RegistryValueName()));
                        databaseName = databaseName.ToLowerInvariant();
                    }
                }
            }
            catch
            {
                databaseName = Recursos.Textos.DefaultValue();
            }

            return databaseName;
        }

        internal static string GetBaseUrl()
        {
            return GetBaseUrl(GetDatabaseName());
        }

        /// <summary>
        /// The comparison ignores case. Every name that is not the homologation name, the default
        /// value included, maps to the production URL.
        /// </summary>
        internal static string GetBaseUrl(string databaseName)
        {
            if (string.Equals(databaseName, Recursos.Textos.HomologationDatabaseName(), StringComparison.OrdinalIgnoreCase))
            {
                return Recursos.Textos.HomologationUrl();
            }
            else
            {
                return Recursos.Textos.ProductionUrl();
            }
        }

        #endregion Métodos estáticos

        #region Métodos privados

        private static string GetGatewayUrl()
        {
            return Endpoints.Gateway;
        }

        /// <summary>
        /// The token request passes authenticate false, so CreateRequest does not call back into
        /// this method. Because it goes through Post and Send, a 401 on that request also gets one
        /// retry.
        /// </summary>
        private bool EnsureAccessToken()
        {
            if (string.IsNullOrEmpty(AccessToken))
            {
                HeaderCollection headers = new HeaderCollection();
                headers.Add(Recursos.Textos.Authorization(), Recursos.Textos.Bearer() + credential.Token().ToString());
                LastResult = Post(Recursos.Textos.PathAccessKey(), Recursos.Textos.DefaultValue(), headers, false, true);

                // ToResult stores a TokenResponse for a 200 or 202 answer to this path, so this
                // check fails only when the token request itself was not OK or Accepted.
                if (LastResult.Data() is TokenResponse)
                {
                    // The token is stored exactly as returned and later sent as the Authorization
                    // header value with no prefix added.
                    AccessToken = ((TokenResponse)LastResult.Data()).Token;

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// If CreateRequest returns null because no token could be obtained, nothing is sent. The
        /// method then returns LastResult as EnsureAccessToken left it, which is the failed token
        /// request's result.
        /// </summary>
        private Result Execute(RestRequest.EMethod method, string path, string body = "", HeaderCollection headers = null, bool authenticate = true, bool useGateway = false)
        {
            try
            {

                Logger.Log(Recursos.Textos.RequestingUrl() + path, 1, 0, SolutionCodes.None);

                RestRequest request = CreateRequest(path, method, authenticate, useGateway);

                if (request != null)
                {
                    if (headers != null)
                    {
                        foreach (Header header in headers.Items())
                        {
                            request.AddHeader(header.Name(), header.Value());
                        }
                    }

                    // Body, UTF-8 charset, and JSON content type and accept are set after the
                    // caller's headers.
                    request.SetBody(body);
                    request.SetCharset(Encoding.UTF8.BodyName);
                    request.SetContentType(Recursos.Textos.ApplicationJson());
                    request.SetAccept(Recursos.Textos.ApplicationJson());
                    RestResponse response = request.Execute(Recursos.Textos.DefaultValue());

                    // Comparing the path with the access-key path is the only way ToResult knows
                    // to parse a TokenResponse.
                    LastResult = ToResult(response, path == Recursos.Textos.PathAccessKey());

                    if (!LastResult.IsSuccess())
                    {
                        Logger.Log(string.Concat(Recursos.Textos.FailedPerform(), method.ToString(), Recursos.Textos.InTheUrl(), request.Url(), Recursos.Textos.TheReturnIs(), LastResult.StatusCode().ToString()), 1, 0, SolutionCodes.None);
                    }
                }
            }
            catch (Exception exception)
            {
                // Marks the shared LastResult as failed and returns it, keeping whatever status
                // code and data it already held.
                LastResult.SetSuccess(false);
                Logger.Log(string.Concat(Recursos.Textos.FailedToInstantiateRestClass(), path, Recursos.Textos.Exception(), exception.Message), 1, 0, SolutionCodes.None);
            }

            return LastResult;

        }

        /// <summary>
        /// Retries exactly once on 401 after clearing the cached token, so the retry fetches a
        /// fresh one. The retry goes to the same address as the first attempt.
        /// </summary>
        private Result Send(RestRequest.EMethod method, string path, string body = "", HeaderCollection headers = null, bool authenticate = true, bool useGateway = false)
        {
            Result result = Execute(method, path, body, headers, authenticate, useGateway);

            long statusCode = result.StatusCode();

            if (statusCode == (long)HttpStatusCode.Unauthorized)
            {
                AccessToken = Recursos.Textos.DefaultValue();

                // With the token now empty, CreateRequest goes back through EnsureAccessToken for
                // a new one. When useCredentialToken is set, the same credential header is sent
                // again instead.
                result = Execute(method, path, body, headers, authenticate, useGateway);

                if (result.StatusCode() == (long)HttpStatusCode.Unauthorized)
                {
                    Logger.Log(Recursos.Textos.RequestNotCompleted(), 1, 0, SolutionCodes.None);
                }
            }
            else if (statusCode == (long)HttpStatusCode.NotFound)
            {
                Logger.Log(Recursos.Textos.RequestNotCompleted(), 1, 0, SolutionCodes.None);
            }

            return result;
        }

        /// <summary>
        /// The gateway flag overrides the instance's base address for this one request.
        /// </summary>
        private RestRequest CreateRequest(string path, RestRequest.EMethod method, bool authenticate = true, bool useGateway = false)
        {
            return CreateRequest(useGateway ? Endpoints.Gateway : baseUrl, path, method, authenticate);
        }

        /// <summary>
        /// Returns null only when authentication is requested, the credential token is not in use
        /// and EnsureAccessToken fails.
        /// </summary>
        private RestRequest CreateRequest(string url, string path, RestRequest.EMethod method, bool authenticate = true)
        {
            RestRequest request = base.CreateRequest(url, path, method);

            if (authenticate)
            {
                if (useCredentialToken)
                {
                    request.AddHeader(Recursos.Textos.Authorization(), Recursos.Textos.Bearer() + credential.Token().ToString());
                }
                else if (EnsureAccessToken())
                {
                    request.AddHeader(System.Net.HttpRequestHeader.Authorization.ToString(), AccessToken);
                }
                else
                {
                    request = null;
                }
            }

            return request;
        }

        /// <summary>
        /// The status code is always recorded. OK and Accepted succeed with data, and Created
        /// succeeds without data. Unauthorized also clears the shared token. Every other code,
        /// including BadRequest and Forbidden, fails with the invalid-secret-key message, and each
        /// failure is logged and stored as the result message.
        /// </summary>
        private Result ToResult(RestResponse response, bool isTokenRequest)
        {
            Result result = new Result(false);
            string message = Recursos.Textos.DefaultValue();

            result.SetSuccess(false);
            result.SetStatusCode((long)(int)response.StatusCode());

            switch (response.StatusCode())
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Accepted:
                    // Only the access-key answer is read as a TokenResponse (a non-JSON one throws
                    // here and is caught in Execute); any other body is kept as received.
                    result.SetData(isTokenRequest ? (object)JsonConvert.DeserializeObject<TokenResponse>(response.Content()) : response.Content());
                    result.SetSuccess(true);
                    break;
                case HttpStatusCode.Created:
                    result.SetSuccess(true);
                    break;
                case HttpStatusCode.Unauthorized:
                    AccessToken = Recursos.Textos.DefaultValue();
                    message = Recursos.Textos.TokenNoLongerValid();
                    break;
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Forbidden:
                default:
                    message = Recursos.Textos.InvalidSecretKey();
                    break;
            }

            if (!result.IsSuccess())
            {
                Logger.Log(message, 1, 0, SolutionCodes.None);
                result.SetMessage(message);
            }

            return result;
        }

        /// <summary>
        /// Uses none of this instance's token or base address. TokenService supplies a credential
        /// and sends a GET to the gateway path. Success means the parsed ApiResponse reports
        /// success, and its message becomes the result message.
        /// </summary>
        public Result GetGatewayData(string path)
        {
            Result result = new Result(false);

            try
            {
                TokenService tokenService = new TokenService();
                Result response = tokenService.GetCredential();

                // A failed credential lookup returns the failed result without logging anything.
                if (!response.IsSuccess())
                {
                    return result;
                }

                Credential gatewayCredential = (Credential)response.Data();
                response = tokenService.Send(Endpoints.Gateway, RestRequest.EMethod.GET, gatewayCredential, path, Recursos.Textos.DefaultValue(), Recursos.Textos.DefaultValue(), Recursos.Textos.ApplicationJson());
                RestResponse restResponse = (RestResponse)response.Data();
                ApiResponse apiResponse = JsonConvert.DeserializeObject<ApiResponse>(restResponse.Content());

                if (apiResponse.Success)
                {
                    result.SetSuccess(true);
                    result.SetMessage(apiResponse.Message);
                }
                else
                {
                    Logger.Log(Recursos.Textos.InvalidGatewayResponse() + restResponse.Content() + Recursos.Textos.MessageLabel() + apiResponse.Message, 1, 0, SolutionCodes.None);
                }

                return result;
            }

            catch (Exception exception)
            {
                // Any exception, such as a failed cast or unparsable content, is logged and turned
                // into the failed result.
                Logger.Log(Recursos.Textos.FailedGetTheToken() + exception.Message, 1, 0, SolutionCodes.None);
                return result;
            }
        }

        #endregion Métodos privados
    }
}
