using System;
using System.Net;

namespace 꽫
{
    /// <summary>
    /// Trata as falhas de comunicação com o GarveLia.
    /// </summary>
    public static class GarveLiaWebExceptions
    {
        /// <summary>
        /// Identifica se o erro foi retornado pelo servidor (status 5xx).
        /// </summary>
        /// <param name="exception">Exceção da chamada.</param>
        /// <returns>True se o servidor retornou um status entre 500 e 599.</returns>
        public static bool IsServerError(WebException exception)
        {
            // Without a protocol error, such as a DNS or timeout failure, the result is false.
            bool serverError = false;

            if (exception.Status == WebExceptionStatus.ProtocolError)
            {
                // Response may be null or not HTTP; both count as not a server error.
                HttpWebResponse response = exception.Response as HttpWebResponse;

                if (response != null)
                {
                    int statusCode = (int)response.StatusCode;

                    if (statusCode >= 500 && statusCode <= 599)
                    {
                        serverError = true;
                    }
                }
            }

            return serverError;
        }

        /// <summary>
        /// Lança exceção de conexão quando o erro não foi retornado pelo servidor.
        /// </summary>
        /// <param name="exception">Exceção da chamada.</param>
        public static void ValidateConnection(WebException exception)
        {
            // Server errors return with nothing thrown; only failures on the client or network
            // side become connection errors.
            if (!IsServerError(exception))
            {
                throw new GarveLiaConnectionException(a.gv.꽍꽯());
            }
        }

        /// <summary>
        /// Lança exceção de comunicação quando o erro não foi retornado pelo servidor, considerando a versão do sistema operacional.
        /// </summary>
        /// <param name="exception">Exceção da chamada.</param>
        public static void ValidateCommunication(WebException exception)
        {
            if (!IsServerError(exception))
            {
                string message;

                // Major version below 6 means a Windows version older than Vista and Server 2008,
                // which gets the message about older systems.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    message = a.gv.꽍꽻();
                }
                else
                {
                    message = a.gv.꽍꽯();
                }

                throw new GarveLiaCommunicationException(message);
            }
        }
    }
}
