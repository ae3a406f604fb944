/*
 * Reads the SGD base URL once, in the static constructor, from the url_sgd value under the shared
 * registry root, and falls back to a fixed default address if that read fails. GetDataString then
 * sends GET requests against that URL through one shared HttpRequester.
 */
using atendimento.Enums;
using System;
using System.Net;
using Microsoft.Win32;
using atendimento.Solbenor;

namespace atendimento.Solbenor
{
    public static class SgdEnvironment
    {
        private static readonly string baseAddress;
        private static readonly HttpRequester httpRequester;

        /// <summary>
        /// Returns true only for 200 OK. Whatever the status, responseString holds what
        /// HttpRequester.GetDataString wrote.
        /// </summary>
        public static bool GetDataString(string endpointAddress, out string responseString)
        {
            var restReq = httpRequester.NewRestRequest(baseAddress, endpointAddress, RequisicaoRESTFul.EMethod.GET);
            var statusRequisicao = httpRequester.GetDataString(restReq, out responseString);

            return statusRequisicao == HttpStatusCode.OK;

        }
        
              
        private static void GetEnvironmentAddresses(out string baseAddress)
        {
            RegistryKey localMachine = Solbenor.GetSolbenorRootRegistryKey();


            try
            {
                // If the registry root is null or url_sgd is missing, this line throws and the
                // catch supplies the default address.
                baseAddress = localMachine.GetValue("url_sgd").ToString();

            }
            catch (Exception)
            {
                baseAddress = @"http://app04.example";
                
            }


        }

        static SgdEnvironment()
        {
            GetEnvironmentAddresses(out baseAddress);

            httpRequester = new HttpRequester();
        }

    }
}
