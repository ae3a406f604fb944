/*
 * Resolves the base and session URLs once, in the static constructor, either from registry values
 * or from an environment name. It wraps one shared SolbenorHttpRequester so callers pass only
 * endpoints, payloads and credentials. For a company's credentials, a 401 makes
 * IsRequisicaoAutorizada drop the token and open a new session, and the call is then repeated
 * once. Session creation and token checks go to sessionBaseAddress, and every other call goes to
 * baseAddress. Because resolution runs in the type initializer, an invalid environment value makes
 * the whole class unusable from its first access.
 */
using atendimento.Solbenor.Comunicacao;
using atendimento.Solbenor.Comunicacao.Models;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.Solbenor.Contabil;
using atendimento.Solbenor.Exceptions;
using atendimento.Enums;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Net;

namespace atendimento.Solbenor
{
    public static class SolbenorEnvironment
    {
        /// <summary>
        /// Always ends with '/' once resolved and is assigned only by the static constructor.
        /// sessionBaseAddress equals it unless the registry gives a separate value.
        /// </summary>
        public static readonly string baseAddress;
        public static readonly string sessionBaseAddress;
        private static readonly SolbenorHttpRequester httpRequester;
        public static DateTime? lastConnectionCheck;

        public static T GetDataFromDominioIntegrationServices<T>(SolbenorCredentials credentials, string endpointAddress)
        {
            // Sends the token obtained with -1. The status is discarded and there is no 401 retry,
            // unlike the company overload below.
            return httpRequester.GetDataObject<T>(baseAddress, endpointAddress, credentials.getLongToken(-1), out var status);
        }

        /// <summary>
        /// Retries at most once. The second result is returned even if it also fails.
        /// </summary>
        public static T GetDataFromDominioIntegrationServices<T>(OnvioCredentialsEmpresa credentials,
            string endpointAddress)
        {
            var item = httpRequester.GetDataObject<T>(baseAddress,
                endpointAddress,
                credentials.getLongToken(credentials.CodigoEmpresaAtendimento),
                out var status);

            if (!IsRequisicaoAutorizada(status, credentials))
                item = httpRequester.GetDataObject<T>(baseAddress,
                    endpointAddress,
                    credentials.getLongToken(credentials.CodigoEmpresaAtendimento),
                    out status);

            return item;
        }

        /// <summary>
        /// Sends a GET to the sessions endpoint on sessionBaseAddress and returns true only for 200
        /// OK.
        /// </summary>
        public static bool IsLongTokenValid(OnvioLongToken longToken)
        {
            return httpRequester.GetData(sessionBaseAddress, SolbenorConstants.EndpointSessions, longToken);
        }

        /// <summary>
        /// Wraps user and password in the session DTO and posts it with no token. A 500 response
        /// throws SolbenorSendDataException from the requester instead of returning false.
        /// </summary>
        public static bool CreateSession<T>(string user, string password, string endpoint, out T responseObject, out HttpStatusCode responseStatusCode, System.Net.WebHeaderCollection aAdditionalHeaders = null, string asEncodingPost = "iso-8859-1")
          where T : new()
        {
            var dadosSessao = new BlueMoonCreateSessionRequestDto { username = user, password = password };
            return httpRequester.PostJsonData<T>(sessionBaseAddress, endpoint, dadosSessao, out responseObject, out responseStatusCode, null, aAdditionalHeaders, asEncodingPost);
        }

        public static bool CreateSession<T>(BlueMoonCreateSessionRequestDto data, string endpoint, out T responseObject, out HttpStatusCode responseStatusCode, System.Net.WebHeaderCollection aAdditionalHeaders = null, string asEncodingPost = "iso-8859-1")
            where T : new()
        {
            return httpRequester.PostJsonData<T>(sessionBaseAddress, endpoint, data, out responseObject, out responseStatusCode, null, aAdditionalHeaders, asEncodingPost);
        }

        /// <summary>
        /// No 401 handling here. The optional token is sent only if given.
        /// </summary>
        public static bool PostJsonData<T>(string endpoint, object data, out T responseObject, out HttpStatusCode responseStatusCode, OnvioLongToken longToken = null)
            where T : new()
        {
            return httpRequester.PostJsonData<T>(baseAddress, endpoint, data, out responseObject, out responseStatusCode, longToken);
        }

        public static bool PostJsonDataString(string endpoint, object data, out RequisicaoRESTFulResposta responseObject, out HttpStatusCode responseStatusCode, OnvioCredentialsEmpresa credentials)
        {
            // The first call sends the token kept under CodigoEmpresaContabil. The renewal keys the
            // new session by CodigoEmpresaAtendimento, so the retry sends the token that the
            // renewal has just set on the credentials.
            var token = credentials.getLongToken(credentials.CodigoEmpresaContabil);

            var retorno = httpRequester.PostJsonDataString(baseAddress, endpoint, data, out responseObject, out responseStatusCode, token);

            if (!IsRequisicaoAutorizada(responseStatusCode, credentials))
                retorno = httpRequester.PostJsonDataString(baseAddress, endpoint, data, out responseObject, out responseStatusCode, credentials.getLongToken());
            
            return retorno;
        }

        /// <summary>
        /// Same token and retry pattern as PostJsonDataString. data becomes a path segment, not a
        /// body.
        /// </summary>
        public static bool DeleteJsonDataString(string endpoint, object data, out RequisicaoRESTFulResposta responseObject, out HttpStatusCode responseStatusCode, OnvioCredentialsEmpresa credentials)
        {
            var token = credentials.getLongToken(credentials.CodigoEmpresaContabil);

            var retorno = httpRequester.DeleteJsonDataString(baseAddress, endpoint, data, out responseObject, out responseStatusCode, token);

            if (!IsRequisicaoAutorizada(responseStatusCode, credentials))
                retorno = httpRequester.DeleteJsonDataString(baseAddress, endpoint, data, out responseObject, out responseStatusCode, credentials.getLongToken());

            return retorno;
        }


        /// <summary>
        /// Trace with no registry root: the first GetValue throws, both addresses become empty, the
        /// environment read also throws, and the result is the prod host with sessionBaseAddress
        /// equal to baseAddress.
        /// </summary>
        private static void GetEnvironmentAddresses(out string baseAddress, out string sessionBaseAddress)
        {
            RegistryKey localMachine = Solbenor.GetSolbenorRootRegistryKey();

            try
            {
                // A missing key, or a missing baseAddress value (which gives null before ToString),
                // throws and is treated as empty. Both addresses are then discarded together.
                baseAddress = localMachine.GetValue("baseAddress").ToString();
                sessionBaseAddress = localMachine.GetValue("sessionBaseAddress")?.ToString();
            }
            catch (Exception)
            {
                baseAddress = string.Empty;
                sessionBaseAddress = string.Empty;
            }

            if (!string.IsNullOrEmpty(baseAddress))
            {
                if (!baseAddress.EndsWith("/"))
                    baseAddress = baseAddress + "/";

                sessionBaseAddress = !string.IsNullOrEmpty(sessionBaseAddress) ? sessionBaseAddress : baseAddress;

                return;
            }

            var environment = SolbenorConstants.BlueMoonEnvironments.prod;
            string strEnvironment;

            try
            {
                strEnvironment = localMachine.GetValue("environment").ToString();
            }
            catch (Exception)
            {
                strEnvironment = string.Empty;
            }

            if (!string.IsNullOrEmpty(strEnvironment))
            {
                try
                {
                    environment = SolbenorConstants.ParseEnvironment(strEnvironment);
                }
                catch (Exception)
                {
                    // Thrown inside the static constructor, so callers see a
                    // TypeInitializationException, and every later access to the class fails the
                    // same way.
                    throw new ArgumentException(@"environment não possui um valor válido.");
                }
            }

            // For example, qed gives the prefix "qed.", and prod gives no prefix.
            var prefix = environment == SolbenorConstants.BlueMoonEnvironments.prod ? "" : environment.ToString("G") + ".";
            baseAddress = @"https://" + prefix + SolbenorConstants.ServerAddressSuffix + "/";
            sessionBaseAddress = baseAddress;
        }

        public static bool VerifiyDominioIntegrationServicesConnection()
        {
            return true;
        }

        static SolbenorEnvironment()
        {
            GetEnvironmentAddresses(out baseAddress, out sessionBaseAddress);

            httpRequester = new SolbenorHttpRequester();
        }

        

        /// <summary>
        /// Only 401 counts as unauthorized. Its side effects are to remove the company's token and
        /// create a new session keyed by CodigoEmpresaAtendimento. Any other status, errors
        /// included, returns true, so the caller does not retry.
        /// </summary>
        private static bool IsRequisicaoAutorizada(HttpStatusCode responseStatusCode, OnvioCredentialsEmpresa credentials)
        {
            if (responseStatusCode == HttpStatusCode.Unauthorized)
            {
                credentials.RemoveInvalidToken(credentials.CodigoEmpresaAtendimento);
                credentials.CreateSession(credentials.CodigoEmpresaAtendimento);
                return false;
            }

            return true;
        }

    }
    
}
