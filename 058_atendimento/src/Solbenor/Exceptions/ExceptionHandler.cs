using System;
using System.Net;

namespace atendimento.Solbenor.Exceptions
{
    /// <summary>
    /// Turns WebExceptions into domain exceptions. Server-side failures (5xx) are left for the
    /// caller to handle.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>Determina se a exceção ocorreu por conta de indisponibilidade do servidor de destino externo</summary>
        /// <param name="ex"></param>
        /// <returns>
        ///   <c>true</c> se a requisição causou um HTTP Status Code 5XX  (erro de indisponibilidade no servidor de destino). <c>false</c> para outros casos.
        /// </returns>
        public static bool CanHandleWebException(WebException ex)
        {
            var result = false;

            // Only ProtocolError carries an HTTP response. Timeouts, DNS failures and TLS failures
            // return false, so the Handle methods throw for them.
            if (ex.Status == WebExceptionStatus.ProtocolError)
            {
                var response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    var statusCode = (int)response.StatusCode;

                    if (statusCode >= 500 && statusCode <= 599)
                        result = true;
                }
            }

            return result;
        }

        /// <summary>Trata exceção da conexão web da requisição do SGD</summary>
        public static void HandleSgdWebException(WebException ex)
        {
            // Returns quietly on a 5xx error. Any other failure becomes an SGDException with a
            // message the user can act on.
            if (!CanHandleWebException(ex))
            {
                throw new SGDException("Não foi possível conectar com o GarveLia, verifique sua conexão com a internet ou suas configurações de proxy. Para acessar o sistema GarveLia é necessário ter acesso a internet no seguinte endereço: solbenor.com.br.");
            }
        }

        /// <summary>Trata exceção da conexão web da requisição do Solbenor</summary>
        public static void HandleSolbenorWebException(WebException ex)
        {
            if (!CanHandleWebException(ex))
            {
                var strMensagem = "";

                // A major version below 6 means Windows XP or Server 2003. On those systems a
                // different message is shown instead of the generic connectivity one.
                if (Environment.OSVersion.Version.Major < 6)
                    strMensagem = "Não é possível realizar a comunicação com o GarveLia utilizando o sistema operacional Windows XP ou Windows Server 2003.";
                else
                    strMensagem = "Não foi possível conectar com o GarveLia, verifique sua conexão com a internet ou suas configurações de proxy. Para acessar o sistema GarveLia é necessário ter acesso a internet no seguinte endereço: solbenor.com.br.";

                throw new SolbenorException(strMensagem);
            }
        }
    }
}
