/*
 * Sends JSON and file requests to the remote API with bearer-token login, retries once after a
 * rejected token, and turns HTTP outcomes into a Retorno. Each public verb goes through a
 * ...ValidaLogin wrapper. The wrapper calls the sender; on a 401 it clears the token and sends
 * once more. The sender builds the request through NewRestRequest, which logs in first when no
 * token is cached, then adds caller headers, executes the request and hands the response to
 * trataRetorno. Token, base URL and credentials are static, so all instances share one token, and
 * each new instance re-reads the environment. Login itself calls Post with login disabled, so it
 * re-enters the same pipeline without recursing.
 */
using atendimento.Solbenor;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using static atendimento.RequisicaoRESTFul;
using atendimento;

namespace atendimento.AtendimentoSolbenor.Dranenex.Api
{
    public class DranenexRequester : HttpRequester
    {

        /// <summary>
        /// Static and overwritten by every constructor call, so all instances target the same host.
        /// </summary>
        private static string isUrlDranenex;

        /// <summary>
        /// Shared bearer token; empty means the next request with login enabled logs in first.
        /// trataRetorno and both retry wrappers clear it after a 401.
        /// </summary>
        private static string isJWTToken { get; set; }
        private static string isClientID { get; set; }
        private static string isClientSecret { get; set; }

        private GravaLog iGravaLog { get; set; }


        public DranenexRequester(GravaLog aGravaLog)
        {
            // The constructor reads the registry twice, once for the URL and once for the secret.
            isUrlDranenex = configuraURL();
            isClientID = "CLIENT_ID_PLACEHOLDER";
            isClientSecret = configuraClientSecret();
            iGravaLog = aGravaLog;
        }

        /// <summary>
        /// Obtem o valor de environment no registro do Windows
        /// </summary>
        /// <returns>O valor de environment no registro do Windows</returns>
        private static string GetEnvironment()
        {
            string environment = "";
            try
            {
                // Any failure yields "": a missing subkey makes the next OpenSubKey call throw on
                // null, a missing value makes ToString throw, and both are caught. The value is
                // lowercased, so "PROD" is treated like "prod".
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE")
                    .OpenSubKey(@"Northwind Software")
                    .OpenSubKey("NorthwindService")
                    .OpenSubKey("Dranenex");

                if (key != null)
                {
                    try
                    {
                        environment = key.GetValue("environment").ToString().ToLower();
                    }
                    catch { environment = ""; }
                }
            }
            catch { environment = ""; }

            return environment;
        }

        private static string configuraURL()
        {
            string url = "";
            string environment = "";

            environment = GetEnvironment();

            // Empty or "prod" selects the bare host; any other value is inserted followed by a
            // dot, so "test" gives a host beginning with "api.test.".
            if (string.IsNullOrEmpty(environment) || environment.Equals("prod"))
            {
                url = "https://api.{environment}dranenex.example".Replace("{environment}", "");
            }
            else
            {
                url = "https://api.{environment}dranenex.example".Replace("{environment}", environment + ".");
            }
            return url;
        }

        private static string configuraClientSecret()
        {
            string url = "";
            string environment = "";

            environment = GetEnvironment();

            // Same environment rule as configuraURL, picking the production secret for empty or
            // "prod" and the test secret otherwise.
            if (string.IsNullOrEmpty(environment) || environment.Equals("prod"))
            {
                url = "CLIENT_SECRET_PROD_PLACEHOLDER";
            }
            else
            {
                url = "CLIENT_SECRET_TEST_PLACEHOLDER";
            }
            return url;
        }

        private bool efetualogin()
        {
            // Logs in only when no token is cached; a cached token is reused without checking it,
            // and the 401 retry refreshes an expired one.
            if (string.IsNullOrEmpty(isJWTToken))
            {
                var loginRequest = new Body.DranenexLoginRequest();
                loginRequest.isClientID = isClientID;
                loginRequest.isClientSecret = isClientSecret;

                // abEfetuarLogin is false, so this request is built without calling efetualogin
                // again; a 401 here is still retried once by enviarRequestValidaLogin.
                var resultLogin = Post<Body.DranenexLoginResponse>("/dominio/auth/token", loginRequest, null, false); // Faz login

                // objetoAdicional holds a DranenexLoginResponse only after a 2xx reply
                // deserialized cleanly; an error reply stores a DranenexResponseError or ""
                // instead, so login is reported as failed.
                if (resultLogin.objetoAdicional is Body.DranenexLoginResponse)
                {
                    Body.DranenexLoginResponse responseLogin = (Body.DranenexLoginResponse)resultLogin.objetoAdicional;
                    // A null or empty token in a successful reply is stored as is, so the next
                    // request attempts login again.
                    isJWTToken = responseLogin.isToken;
                    return true;
                }
                
                return false;
            }
            return true;
        }

        private RequisicaoRESTFul NewRestRequest(string endpoint, EMethod method, bool abEfetuarLogin = true)
        {
            return NewRestRequest(isUrlDranenex, endpoint, method, abEfetuarLogin);
        }

        private RequisicaoRESTFul NewRestRequest(string baseUrl, string endpoint, EMethod method, bool abEfetuarLogin = true)
        {
            // The base class joins URL and endpoint with exactly one slash.
            var restRequest = base.NewRestRequest(baseUrl, endpoint, method);
            
            if (abEfetuarLogin)
            {
                // A failed login returns null instead of a request; the senders check for null and
                // return the Retorno they created at the start without sending anything.
                if (efetualogin())
                {
                    // The raw token is the whole Authorization value, with no scheme prefix.
                    restRequest.addHeader(HttpRequestHeader.Authorization.ToString(), isJWTToken);
                }
                else
                    restRequest = null;
            }
            return restRequest;
        }

        /// <summary>
        /// An upload is always a POST built with login; caller headers are added after
        /// Authorization.
        /// </summary>
        public Retorno Upload<TResponse>(string endpoint, string asCaminhoArquivo, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            return enviarUploadValidaLogin<TResponse>(endpoint, asCaminhoArquivo, aHeaders, abEfetuarLogin);
        }

        /// <summary>
        /// All four verbs serialize aBody to JSON and attach it, GET and DELETE included. Pass
        /// abEfetuarLogin false only for calls that must go without a token, such as the login
        /// itself.
        /// </summary>
        public Retorno Post<TResponse>(string endpoint, object aBody, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            return enviarRequestValidaLogin<TResponse>(EMethod.POST, endpoint, aBody, aHeaders, abEfetuarLogin);
        }

        public Retorno Get<TResponse>(string endpoint, object aBody, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            return enviarRequestValidaLogin<TResponse>(EMethod.GET, endpoint, aBody, aHeaders, abEfetuarLogin);
        }

        public Retorno Put<TResponse>(string endpoint, object aBody, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            return enviarRequestValidaLogin<TResponse>(EMethod.PUT, endpoint, aBody, aHeaders, abEfetuarLogin);
        }

        public Retorno Delete<TResponse>(string endpoint, object aBody, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            return enviarRequestValidaLogin<TResponse>(EMethod.DELETE, endpoint, aBody, aHeaders, abEfetuarLogin);
        }

        private Retorno enviarUploadValidaLogin<TResponse>(string asEndpoint, string asCaminhoArquivo, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            Retorno retorno = new Retorno(false);
            //Realiza a requisição passando o token atual.
            retorno = enviarUpload<TResponse>(asEndpoint, asCaminhoArquivo, aHeaders, abEfetuarLogin);
            //Verifica se token foi invalidado entao tentaremos novamente adquirindo novo token
            if(retorno.codigoAdicional == 401)
            {
                // Forces the repeated send to log in again before the single retry.
                isJWTToken = "";
                retorno = enviarUpload<TResponse>(asEndpoint, asCaminhoArquivo, aHeaders, abEfetuarLogin);
                // A second 401 replaces the message with a generic try-again text and logs the
                // login failure. The JSON path below only logs, keeping trataRetorno's message.
                if (retorno.codigoAdicional == (int)HttpStatusCode.Unauthorized)
                {
                    retorno.sucesso = false;
                    retorno.mensagem = "Erro ao enviar a conclusão para o Dranenex Processos. Por favor aguarde alguns minutos e tente novamente.";
                    iGravaLog.gravarLog("Não foi possivel realizar o login na Dranenex");
                }

            }

            return retorno;
        }

        private Retorno enviarUpload<TResponse>(string asEndpoint, string asCaminhoArquivo, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            Retorno retorno = new Retorno(false);

            iGravaLog.gravarLog("realizando requisição para o endpoint" + asEndpoint);

            try
            {

                // Built with login enabled; a null request means login failed, and the initial
                // Retorno is returned.
                var request = NewRestRequest(asEndpoint, EMethod.POST, true);
                if(request != null)
                { 
                    request.EncodingPost = Encoding.UTF8.BodyName;
                    request.Accept = "application/json";

                    //Inclui os Headers passados como parametro para a requisição 
                    if(aHeaders != null)
                    {
                        foreach (Header h in aHeaders.getHeaders())
                        {
                            request.addHeader(h.isCampo, h.isValor); ;
                        }

                    }

                    // Sends the file at asCaminhoArquivo with three empty strings and "POST" as
                    // the method text; the reply goes through the same status handling as JSON
                    // calls.
                    RequisicaoRESTFulResposta restResponse = request.uploadArquivoHeaderConteudo(asCaminhoArquivo, "", "", "", EMethod.POST.ToString());

                    retorno = trataRetorno<TResponse>(restResponse, asEndpoint);

                }


            }
            catch (Exception e)
            {
                // Any exception from building, logging in or sending ends here with a connectivity
                // message for the user and the exception text in the log.
                retorno.sucesso = false;
                retorno.mensagem = "Não foi possível se conectar ao Dranenex Processos. Verifique sua conexão com a internet.";
                
                iGravaLog.gravarLog("Erro realizando requisição para o endpoint" + asEndpoint + " erro:" + e.Message);

            }

            return retorno;
        }

        private Retorno enviarRequestValidaLogin<TResponse>(EMethod asMetodo, string asEndpoint, object aBody, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {

            Retorno retorno = new Retorno(false);
            //Realiza a requisição passando o token atual.
            retorno = enviarRequest<TResponse>(asMetodo, asEndpoint, aBody, aHeaders, abEfetuarLogin);
            //Verifica se token foi invalidado entao tentaremos novamente adquirindo novo token
            if (retorno.codigoAdicional == 401)
            {
                // Same single retry with a fresh token as the upload path.
                isJWTToken = "";
                retorno = enviarRequest<TResponse>(asMetodo, asEndpoint, aBody, aHeaders, abEfetuarLogin);
                if (retorno.codigoAdicional == (int)HttpStatusCode.Unauthorized)
                {
                    iGravaLog.gravarLog("Não foi possivel realizar o login na Dranenex");
                }

            }
            return retorno;
        }
        private Retorno enviarRequest<TResponse>(EMethod asMetodo, string asEndpoint, object aBody, DranenexHeader aHeaders = null, bool abEfetuarLogin = true) where TResponse : class
        {
            Retorno retorno = new Retorno(false);
            
            try
            {
                iGravaLog.gravarLog("realizando requisição para o endpoint" + asEndpoint);
                // aBody is serialized before the request is built, so a null body becomes the JSON
                // text "null", and a serialization error is caught below before any login happens.
                string json = JsonConvert.SerializeObject(aBody);
                RequisicaoRESTFul request = NewRestRequest(asEndpoint, asMetodo, abEfetuarLogin);

                if (request != null)
                {
                    //Inclui os Headers passados como parametro para a requisição 
                    if(aHeaders != null)
                    {
                        // Caller headers are added after Authorization, in list order.
                        foreach (Header h in aHeaders.getHeaders())
                        {
                            request.addHeader(h.isCampo, h.isValor); ;
                        }
                    }

                    request.PostData = json;
                    request.EncodingPost = Encoding.UTF8.BodyName;
                    request.ContentType = "application/json";
                    request.Accept = "application/json";

                    // The empty argument is passed as is; URL and method were fixed when the
                    // request was built.
                    RequisicaoRESTFulResposta restResponse = request.ExecutaRequisicao("");

                    retorno = trataRetorno<TResponse>(restResponse, asEndpoint);

                }

            }
            catch (Exception e)
            {
                retorno.sucesso = false;
                retorno.mensagem = "Não foi possível se conectar ao Dranenex Processos. Verifique sua conexão com a internet.";

                iGravaLog.gravarLog("Erro realizando requisição para o endpoint" + asEndpoint + " erro:" + e.Message);

            }
            

            return retorno;
        }

        private Retorno trataRetorno<TResponse>(RequisicaoRESTFulResposta aRestResposta, string asEndpoint) where TResponse : class
        {
            Retorno retorno = new Retorno(false);
            bool falhaGeral = false;
            bool falhaConclusao = false;
            string logFalha = "";

            string mensagemErro = "";


            // Stored first for every status, because the retry wrappers read codigoAdicional to
            // detect a 401.
            retorno.codigoAdicional = (int)aRestResposta.StatusCode;

            switch (aRestResposta.StatusCode)
            {
                // These 2xx codes count as success only if the body deserializes into TResponse; a
                // parse error moves to general-failure handling, with the exception text kept in
                // mensagemErro.
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.NoContent:
                    try
                    {
                        retorno.objetoAdicional = JsonConvert.DeserializeObject<TResponse>(aRestResposta.Conteudo);
                        retorno.sucesso = true;
                    }
                    catch(Exception e)
                    {
                        mensagemErro = e.Message;
                        logFalha = "Erro obtendo resposta" + e.Message;
                        falhaGeral = true;
                    }

                    break;
                case HttpStatusCode.Unauthorized:
                    // Clears the shared token so the next call logs in again, even when no retry
                    // follows.
                    isJWTToken = "";
                    falhaGeral = true;
                    logFalha = "Erro ao efetuar login: ";
                    break;
                case HttpStatusCode.PreconditionFailed:
                    // A 412 means an inactive company only for endpoints ending in "conclusion";
                    // there the log text also becomes the user message and no error body is
                    // parsed. On any other endpoint a 412 is a general failure.
                    if (asEndpoint.EndsWith("conclusion"))
                    {
                        falhaConclusao = true;
                        logFalha = "Empresa inativa no Dranenex Processos. Para utilizar esta funcionalidade acesse o Dranenex Processos e ative a empresa.";
                    }
                    else
                        falhaGeral = true;
                    break;
                // Every other status, whether redirect, client error or server error, is a general
                // failure.
                default:
                    falhaGeral = true;
                    break;

            }


            if (falhaGeral)
            {
                retorno.sucesso = false;
                // With a body, the error JSON is parsed and its message shown to the user: a 400
                // with {"message":"invalid"} gives "...Motivo: invalid". The log gets logFalha
                // plus the raw body.
                if (!string.IsNullOrEmpty(aRestResposta.Conteudo))
                {
                    try
                    {
                        Body.DranenexResponseError errorResponse = JsonConvert.DeserializeObject<Body.DranenexResponseError>(aRestResposta.Conteudo);
                        retorno.objetoAdicional = errorResponse;
                        logFalha = "Erro ao enviar requisição para o Dranenex:";
                        retorno.mensagem = "Erro ao enviar a conclusão para o Dranenex Processos. Motivo: " + errorResponse.Message;
                    }
                    catch(Exception e)
                    {
                        retorno.sucesso = false;

                        // If the error body cannot be parsed, the exception text becomes the user
                        // message only when no log text exists yet; after a 401 or a failed 2xx
                        // parse, logFalha is already set and retorno.mensagem is not assigned
                        // here.
                        if(string.IsNullOrEmpty(logFalha))
                        {
                            mensagemErro = e.Message;
                            logFalha = "Erro ao obter classe de erro : " + mensagemErro;
                            retorno.mensagem = "Erro ao enviar a conclusão para o Dranenex Processos. Motivo: " + mensagemErro;
                        }
                            
                        
                        // objetoAdicional becomes "" rather than an error object, which
                        // efetualogin treats as a failed login.
                        retorno.objetoAdicional = "";

                    }

                    //Faz log do problema.
                    iGravaLog.gravarLog(logFalha + ": " + aRestResposta.Conteudo);
                }
                else
                {
                    retorno.sucesso = false;
                    // Without a body, the message uses the recorded parse error if there is one,
                    // otherwise a generic text.
                    if(string.IsNullOrEmpty(mensagemErro))
                        logFalha = "Não foi possivel obter o retorno da requisição para a Dranenex";
                    else
                        logFalha = mensagemErro;

                    iGravaLog.gravarLog(logFalha);
                    retorno.mensagem = "Erro ao enviar a conclusão para o Dranenex Processos. Motivo: " + logFalha;
                }

            }
            else if (falhaConclusao)
            {
                // Inactive-company case: the log text is shown to the user as is.
                retorno.sucesso = false;
                iGravaLog.gravarLog(logFalha);
                retorno.mensagem = logFalha;               
            }

            return retorno;
        }
    }
}
