/*
 * Static helpers that return a long token from a session-creation call. Two CreateSession
 * overloads log in with a user and password; the other three post to fixed paths for an office, a
 * company by atendimento code, and a company by GUID with a supervisor token. Each returns
 * dto.LongToken on success and throws SolbenorSendDataException on failure. Unauthorized responses
 * get credential-specific messages.
 */
namespace atendimento.Solbenor.Comunicacao.Session
{
    using atendimento.Solbenor.Comunicacao.Models;
    using atendimento.Solbenor.Comunicacao.Models.Dis;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Net;

    public static class OnvioSession
    {
        /// <summary>
        /// A null token returns false without calling SolbenorEnvironment.
        /// </summary>
        public static bool IsLongTokenValid(OnvioLongToken longToken)
        {
            return longToken != null && SolbenorEnvironment.IsLongTokenValid(longToken);
        }

        /// <summary>
        /// On failure, an Unauthorized status gives the message that points to the GERENTE user
        /// setup; any other status gives a message with the user name. Both carry the status code.
        /// </summary>
        public static string CreateSession(string user, string password, string endPoint, WebHeaderCollection aAdditionalHeaders = null, string asEncodingPost = "iso-8859-1")
        {
            string retorno = string.Empty;
            BlueMoonCreateSessionResponseDto dto;
            HttpStatusCode responseStatusCode;
            if (SolbenorEnvironment.CreateSession(user, password, endPoint, out dto, out responseStatusCode, aAdditionalHeaders, asEncodingPost))
            {
                retorno = dto.LongToken;  
                                             
            }
            else {
                if (responseStatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new SolbenorSendDataException("Credenciais inválidas. Por favor acesse o cadastro de usuários no menu 'Controle', sub menu 'Permissões', opção 'Usuários', usuário GERENTE e ajuste os dados de acesso ao Onvio.", responseStatusCode);
                }
                else
                {
                    throw new SolbenorSendDataException("Erro criando sessão para o usuário: " + user, responseStatusCode);
                }
            }
            return retorno;
        }

       

        /// <summary>
        /// Empty or null username or password throws with status Unauthorized before any request is
        /// sent. isGerente only chooses the message text.
        /// </summary>
        public static string CreateSession(BlueMoonCreateSessionRequestV2Dto data, string endPoint, bool isGerente, WebHeaderCollection aAdditionalHeaders = null, string asEncodingPost = "iso-8859-1")
        {
            string retorno = string.Empty;
            if (string.IsNullOrEmpty(data.username) || string.IsNullOrEmpty(data.password))
            {
                // CriaExcpetionCredencial always throws, so the request below never runs for blank
                // credentials.
                CriaExcpetionCredencial(data, isGerente, HttpStatusCode.Unauthorized);
            }

            BlueMoonCreateSessionResponseDto dto;
            HttpStatusCode responseStatusCode;
            if (SolbenorEnvironment.CreateSession(data, endPoint, out dto, out responseStatusCode, aAdditionalHeaders, asEncodingPost))
            {
                retorno = dto.LongToken;
            }
            else {
                if (responseStatusCode == HttpStatusCode.Unauthorized)
                {
                    CriaExcpetionCredencial(data, isGerente, responseStatusCode);
                }
                else
                {
                    throw new SolbenorSendDataException("Erro criando sessão para o usuário: " + data.username, responseStatusCode);
                }
            }
            return retorno;
        }

        /// <summary>
        /// Never returns normally: both branches throw, carrying the given status.
        /// </summary>
        private static void CriaExcpetionCredencial(BlueMoonCreateSessionRequestV2Dto data, bool isGerente, HttpStatusCode responseStatusCode) {
            if (isGerente)
            {
                throw new SolbenorSendDataException("Credenciais inválidas. Por favor acesse o cadastro de usuários no menu 'Controle', sub menu 'Permissões', opção 'Usuários', usuário GERENTE e ajuste os dados de acesso ao Onvio.", responseStatusCode);
            }
            else
            {
                throw new SolbenorSendDataException("Credenciais inválidas, usuário: " + data.username, responseStatusCode);
            }
        }

        /// <summary>
        /// The failure exception carries no status code, unlike the CreateSession overloads.
        /// </summary>
        public static string CreateSessionEscritorio(int codigoEscritorio)
        {
            string retorno = string.Empty;
            BlueMoonCreateSessionResponseDto dto;
            HttpStatusCode responseStatusCode;
            if (SolbenorEnvironment.PostJsonData("/api/dominio/integration/v1/atendimento/firm/session", new CreateSessionEscritorioRequestDto { CodigoEscritorio = codigoEscritorio }, out dto, out responseStatusCode))
            {
                retorno = dto.LongToken;
            }
            else {
                throw new SolbenorSendDataException("Erro criando sessão para o escritório");
            }
            return retorno;
        }

        /// <summary>
        /// Sends the office code and the atendimento company code to the v1 client session path.
        /// </summary>
        public static string CreateSessionEmpresa(int codigoEscritorio, int codigoEmpresaAtendimento)
        {
            string retorno = string.Empty;
            BlueMoonCreateSessionResponseDto dto;
            HttpStatusCode responseStatusCode;
            if (SolbenorEnvironment.PostJsonData("/api/dominio/integration/v1/atendimento/client/session", new CreateSessionEmpresaRequestDto { CodigoEscritorio = codigoEscritorio, CodigoEmpresa = codigoEmpresaAtendimento }, out dto, out responseStatusCode))
            {
                retorno = dto.LongToken;
            }
            else
            {
                throw new SolbenorSendDataException("Erro criando sessão para empresa: " + codigoEmpresaAtendimento);
            }
            return retorno;
        }


        public static string CreateSessionEmpresa(int codigoEscritorio, Guid guidOnvioEmpresa, OnvioLongToken onvioLongToken)
        {
            string retorno = string.Empty;
            BlueMoonCreateSessionResponseDto dto;
            HttpStatusCode responseStatusCode;
            // The body is a JSON object with a single clientId property holding the GUID. The
            // supervisor token goes to PostJsonData as a separate argument.
            JObject obj = new JObject();
            obj.Add("clientId", guidOnvioEmpresa);
            if (SolbenorEnvironment.PostJsonData("/api/dominio/integration/v2/atendimento/client/session", obj, out dto, out responseStatusCode, onvioLongToken))
            {
                retorno = dto.LongToken;
            }
            else
            {
                throw new SolbenorSendDataException("Erro criando sessão para empresa de guid: " + guidOnvioEmpresa);
            }

            return retorno;
        }
    }

}
