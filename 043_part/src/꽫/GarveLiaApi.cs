using 꽷;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace 꽫
{
    /// <summary>
    /// Static facade over GarveLiaHttp; every URL is resolved once in the static constructor, so
    /// registry changes need a service restart.
    /// </summary>
    public static class GarveLiaApi
    {
        /// <summary>
        /// Pause between retries after a 503, in milliseconds.
        /// </summary>
        private const int _milisegundos = 2000;

        /// <summary>
        /// Retries allowed after the first attempt, so at most 4 calls per loop: with a 2000 ms
        /// pause that is up to 6 seconds of sleeping.
        /// </summary>
        private const int NumberOfTries = 3;

        public static readonly string UrlGarveLia;

        public static readonly string UrlStatusOnline;

        public static readonly string DataPathOnline;

        public static readonly string UrlBlueMoonApp;

        private static readonly GarveLiaHttp _http;

        /// <summary>
        /// Nothing shown here reads or writes this field.
        /// </summary>
        public static Nullable<DateTime> LastAccess;

        #region métodos
        /// <summary>
        /// Faz um GET para a URL configurada no sistema GarveLia
        /// </summary>
        /// <typeparam name="T">Tipo do retorno.</typeparam>
        /// <param name="token">Token de autenticação do escritório no sistema GarveLia.</param>
        /// <param name="dataPath">Caminho da chamada.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>Objeto com o retorno do GET realizado no sistema GarveLia.</returns>
        public static T Get<T>(
            GarveLiaCredential token,
            string dataPath,
            WebHeaderCollection headers = null)
        {
            // If every attempt returns 503, this default value is what the caller gets back.
            T data = default(T);
            HttpStatusCode responseStatusCode = HttpStatusCode.OK;
            bool returnMethod = true;
            int numTry = 0;

            // Keeps repeating only while the last status was 503 and retries remain; any other
            // status ends the loop at once.
            while (returnMethod)
            {
                // The key sent is taken from the token on every attempt.
                data = _http.Get<T>(UrlGarveLia, dataPath, token.꾈(), out responseStatusCode, headers);
                returnMethod = Post(responseStatusCode, ref numTry);
            }
            return data;
        }

        /// <summary>
        /// Faz um GET para a URL configurada no sistema GarveLia
        /// </summary>
        /// <typeparam name="T">Tipo do retorno.</typeparam>
        /// <param name="token">Token de autenticação do escritório no sistema GarveLia.</param>
        /// <param name="dataPath">Caminho da chamada.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>Objeto com o retorno do GET realizado no sistema GarveLia.</returns>
        public static T Get<T>(
            EmpresaIntegradaGarveLia token,
            string dataPath,
            WebHeaderCollection headers = null)
        {
            T data = default(T);
            HttpStatusCode responseStatusCode = HttpStatusCode.OK;
            bool returnMethod = true;
            int numTry = 0;

            //Primeira vez, chamada padrão
            while (returnMethod)
            {
                // The first attempt and its 503 retries run before the consent check, so a 401 is
                // only acted on once retries are over.
                data = _http.Get<T>(UrlGarveLia, dataPath, ((GarveLiaCredential)token).꾈(), out responseStatusCode, headers);
                returnMethod = Post(responseStatusCode, ref numTry);
            }

            // On a 401 the key is renewed and the whole call runs again with a fresh retry count;
            // a second 401 is returned as it is.
            if (!PostTokenConsent(responseStatusCode, token))
            {
                //Pode ter expirado e precisar de nova autenticação

                returnMethod = true;
                // The retry counter is reset so the second round gets its own 3 retries after a
                // 503.
                numTry = 0;

                //Segunda vez, chamada se a primeira tentativa não foi autorizada
                while (returnMethod)
                {
                    // Reads the key from the token again, so this request uses the renewed key.
                    data = _http.Get<T>(UrlGarveLia, dataPath, ((GarveLiaCredential)token).꾈(), out responseStatusCode, headers);
                    returnMethod = Post(responseStatusCode, ref numTry);
                }
            }

            return data;
        }

        /// <summary>
        /// Renova a chave do token quando a chamada não foi autorizada.
        /// </summary>
        /// <param name="responseStatusCode">Status code.</param>
        /// <param name="token">Token de consentimento.</param>
        /// <returns>True se a chamada foi autorizada, false se a chave foi renovada e a chamada deve ser refeita.</returns>
        private static bool PostTokenConsent(HttpStatusCode responseStatusCode, EmpresaIntegradaGarveLia token)
        {
            if (responseStatusCode == HttpStatusCode.Unauthorized)
            {
                // The current key is passed back into the token before it is renewed; this order
                // is kept as the code has it.
                token.꼨(token.꾈());
                token.꼻();

                // False tells the caller to repeat the request.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checa se o sistema está funcionando.
        /// </summary>
        /// <param name="idAgencyKeys">Dados da chave de integração com o GarveLia.</param>
        /// <returns>Caso seja true esta em funcionamento, caso false está indisponível</returns>
        public static bool IsOnline(ChaveAutorizacao idAgencyKeys) =>
            _http.IsOnline(DataPathOnline, a.gv.꽍꼺(), idAgencyKeys);

        /// <summary>
        /// Envia dois valores ao sistema GarveLia.
        /// </summary>
        /// <typeparam name="T">Tipo do retorno caso a chamada funcione.</typeparam>
        /// <param name="primeiroValor">Primeiro valor enviado no corpo da requisição.</param>
        /// <param name="segundoValor">Segundo valor enviado no corpo da requisição.</param>
        /// <param name="endpoint">Path da chamada.</param>
        /// <param name="responseData">Dados de resposta do GarveLia.</param>
        /// <param name="responseStatusCode">HttpStatusCode do GarveLia.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <param name="encoding">Encoding da requisção.</param>
        /// <returns>Caso falso, deu algum erro na chamada, caso true, foi realizado com sucesso.</returns>
        public static bool Post<T>(
            string primeiroValor,
            string segundoValor,
            string endpoint,
            out T responseData,
            out HttpStatusCode responseStatusCode,
            WebHeaderCollection headers = null,
            string encoding = "iso-8859-1") where T : new()
        {
            // Two-field body; the field names come from the string table.
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { a.gv.꽍꼥(), primeiroValor },
                { a.gv.꽍꼦(), segundoValor }
            };

            // Sends to DataPathOnline instead of UrlGarveLia and has no 503 retry; a 500 response
            // throws GarveLiaApiException out of this method.
            return _http.Post<T>(DataPathOnline, endpoint, body, out responseData, out responseStatusCode, null, headers, encoding);
        }

        /// <summary>
        /// Envia um dicionário de dados ao sistema GarveLia.
        /// </summary>
        /// <typeparam name="T">Tipo do retorno caso a chamada funcione.</typeparam>
        /// <param name="body">Dados enviados.</param>
        /// <param name="endpoint">Path da chamada.</param>
        /// <param name="responseData">Dados de resposta do GarveLia.</param>
        /// <param name="responseStatusCode">HttpStatusCode do GarveLia.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <param name="encoding">Encoding da requisção.</param>
        /// <returns>Caso falso, deu algum erro na chamada, caso true, foi realizado com sucesso.</returns>
        public static bool Post<T>(
            Dictionary<string, object> body,
            string endpoint,
            out T responseData,
            out HttpStatusCode responseStatusCode,
            WebHeaderCollection headers = null,
            string encoding = "iso-8859-1") where T : new()
        {
            // Same target and behaviour as the two-value overload: no retry, no key, and a 500
            // throws.
            return _http.Post<T>(DataPathOnline, endpoint, body, out responseData, out responseStatusCode, null, headers, encoding);
        }

        /// <summary>
        /// Faz um POST no sistema GarveLia, tentando novamente enquanto o serviço estiver indisponível.
        /// </summary>
        /// <typeparam name="T">Tipo do retorno caso a chamada funcione.</typeparam>
        /// <param name="dataPath">Path da chamada.</param>
        /// <param name="body">Dados enviados.</param>
        /// <param name="responseData">Dados de resposta do GarveLia.</param>
        /// <param name="responseStatusCode">HttpStatusCode do GarveLia.</param>
        /// <param name="idAgencyKeys">Dados da chave de integração com o GarveLia.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>Caso falso, deu algum erro na chamada, caso true, foi realizado com sucesso.</returns>
        public static bool Post<T>(
            string dataPath,
            object body,
            out T responseData,
            out HttpStatusCode responseStatusCode,
            ChaveAutorizacao idAgencyKeys = null,
            WebHeaderCollection headers = null) where T : new()
        {
            // Stays default if the service keeps returning 503.
            responseData = default(T);
            responseStatusCode = HttpStatusCode.OK;
            bool returnMethod = true;
            bool returnData = false;
            int numTry = 0;

            while (returnMethod)
            {
                // A 500 response throws from the HTTP layer and ends the loop before any retry.
                returnData = _http.Post<T>(UrlGarveLia, dataPath, body, out responseData, out responseStatusCode, idAgencyKeys, headers, a.gv.꽒꽃());
                returnMethod = Post(responseStatusCode, ref numTry);
            }

            return returnData;
        }

        /// <summary>
        /// Faz um POST no sistema GarveLia, renovando a chave do token caso a chamada não seja autorizada.
        /// </summary>
        /// <param name="dataPath">Path da chamada.</param>
        /// <param name="body">Dados enviados.</param>
        /// <param name="responseData">Dados de resposta do GarveLia.</param>
        /// <param name="responseStatusCode">HttpStatusCode do GarveLia.</param>
        /// <param name="token">Token de consentimento.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>Caso falso, deu algum erro na chamada, caso true, foi realizado com sucesso.</returns>
        public static bool Post(
            string dataPath,
            object body,
            out global::꽀.RespostaRestServico responseData,
            out HttpStatusCode responseStatusCode,
            EmpresaIntegradaGarveLia token,
            WebHeaderCollection headers = null)
        {
            responseData = null;
            responseStatusCode = HttpStatusCode.OK;

            // The key is read before the first attempt; after a renewal it must be read again, or
            // the retry would send the old key.
            ChaveAutorizacao idAgencyKeys = ((GarveLiaCredential)token).꾈();

            bool returnData = false;
            bool returnMethod = true;
            int numTry = 0;

            while (returnMethod)
            {
                // The body is sent through ToString(), so the caller must pass text that is
                // already serialized.
                returnData = _http.Post(UrlGarveLia, dataPath, body, out responseData, out responseStatusCode, idAgencyKeys, headers);
                returnMethod = Post(responseStatusCode, ref numTry);
            }

            if (!PostTokenConsent(responseStatusCode, token))
            {
                // Re-reads the key that PostTokenConsent has just renewed.
                idAgencyKeys = ((GarveLiaCredential)token).꾈();
                returnMethod = true;
                numTry = 0;

                while (returnMethod)
                {
                    returnData = _http.Post(UrlGarveLia, dataPath, body, out responseData, out responseStatusCode, idAgencyKeys, headers);
                    returnMethod = Post(responseStatusCode, ref numTry);
                }
            }

            return returnData;
        }

        /// <summary>
        /// Faz um DELETE no sistema GarveLia, renovando a chave do token caso a chamada não seja autorizada.
        /// </summary>
        /// <param name="dataPath">Path da chamada.</param>
        /// <param name="enterprise">Empresa que será deletada.</param>
        /// <param name="responseData">Dados de resposta do GarveLia.</param>
        /// <param name="responseStatusCode">HttpStatusCode do GarveLia.</param>
        /// <param name="token">Token de consentimento.</param>
        /// <param name="headers">Headers adicionais para a requisição.</param>
        /// <returns>Caso falso, deu algum erro na chamada, caso true, foi realizado com sucesso.</returns>
        public static bool Delete(
            string dataPath,
            object enterprise,
            out global::꽀.RespostaRestServico responseData,
            out HttpStatusCode responseStatusCode,
            EmpresaIntegradaGarveLia token,
            WebHeaderCollection headers = null)
        {
            responseData = null;
            responseStatusCode = HttpStatusCode.OK;

            // Same two-round pattern as Post: 503 retries, then one renewal and a second round
            // after a 401.
            ChaveAutorizacao idAgencyKeys = ((GarveLiaCredential)token).꾈();

            bool returnData = false;
            bool returnMethod = true;
            int numTry = 0;

            while (returnMethod)
            {
                // The enterprise value becomes the last segment of the path, not a request body.
                returnData = _http.Delete(UrlGarveLia, dataPath, enterprise, out responseData, out responseStatusCode, idAgencyKeys, headers);
                returnMethod = Post(responseStatusCode, ref numTry);
            }

            if (!PostTokenConsent(responseStatusCode, token))
            {
                idAgencyKeys = ((GarveLiaCredential)token).꾈();
                returnMethod = true;
                numTry = 0;

                while (returnMethod)
                {
                    returnData = _http.Delete(UrlGarveLia, dataPath, enterprise, out responseData, out responseStatusCode, idAgencyKeys, headers);
                    returnMethod = Post(responseStatusCode, ref numTry);
                }
            }

            return returnData;
        }

        /// <summary>
        /// Obtem as variáveis de ambiente do GarveLia, contantes em um bloco de registro do Windows
        /// </summary>
        /// <param name="urlProxy">URL do GarveLia.</param>
        /// <param name="garveLiaDataPath">Path para chamada de dados no sistema.</param>
        /// <param name="urlStatusOnline">URL para verificar se o sistema está online.</param>
        /// <param name="urlBlueMoonApp">URL de integração com o Blue Moon.</param>
        private static void ObterVariaveisAmbiente
        (
            out string urlProxy,
            out string garveLiaDataPath,
            out string urlStatusOnline,
            out string urlBlueMoonApp)
        {
            #region Obtem dados do registro do Windows

            // The same key serves all the values read below.
            RegistryKey registryKey = 꽫꽢.꽀();

            try
            {
                // A missing proxy value makes GetValue return null, and ToString then throws into
                // the catch, so both URLs become empty; a missing data path alone stays null.
                urlProxy = registryKey.GetValue(a.gv.꽍꽆()).ToString();
                garveLiaDataPath = registryKey.GetValue(a.gv.꽍꽏())?.ToString();
            }
            catch (Exception)
            {
                urlProxy = string.Empty;
                garveLiaDataPath = string.Empty;
            }

            // These two stay empty when the URL comes from the registry; only the built-in
            // environment path fills them.
            urlStatusOnline = string.Empty;
            urlBlueMoonApp = string.Empty;

            #endregion

            #region Validação de strings
            // An explicit proxy URL overrides the environment lookup entirely.
            if (!string.IsNullOrEmpty(urlProxy))
            {
                // Makes sure the proxy URL ends with the separator, so paths appended later form a
                // valid URL.
                if (!urlProxy.EndsWith(a.gv.꼻꽲()))
                {
                    urlProxy = urlProxy + a.gv.꼻꽲();
                }

                // With no data path in the registry, data calls go to the proxy URL.
                garveLiaDataPath = string.IsNullOrEmpty(garveLiaDataPath) ? urlProxy : garveLiaDataPath;
                return;
            }
            #endregion

            #region Define URL GarveLia

            // With no environment value in the registry, production is used.
            atendimento.Solbenor.SolbenorConstants.BlueMoonEnvironments blueMoonEnvironments = atendimento.Solbenor.SolbenorConstants.BlueMoonEnvironments.prod;

            //Define a qual ambiente irá conectar
            string environment;
            try
            {
                environment = registryKey.GetValue(a.gv.꼰꽧()).ToString();
            }
            catch (Exception)
            {
                environment = string.Empty;
            }

            if (!string.IsNullOrEmpty(environment))
            {
                try
                {
                    blueMoonEnvironments = atendimento.Solbenor.SolbenorConstants.ParseEnvironment(environment);
                }
                catch (Exception)
                {
                    // An unrecognized environment value fails the static constructor, so every
                    // later use of GarveLiaApi throws TypeInitializationException.
                    throw new ArgumentException(a.gv.꽍꾑());
                }
            }

            // Production adds no environment segment; other environments insert their formatted
            // name plus a separator.
            string environmentPath = blueMoonEnvironments == atendimento.Solbenor.SolbenorConstants.BlueMoonEnvironments.prod ? a.gv.꽵() : blueMoonEnvironments.ToString(a.gv.꽍꼱()) + a.gv.꼻꽊();

            urlProxy = a.gv.꽍꾊() + environmentPath + a.gv.꽍꽟();

            // The status URL depends on the prefix of the environment path, with a fallback when
            // no prefix matches.
            if (environmentPath.StartsWith(a.gv.꼨꽖()) || environmentPath.StartsWith(a.gv.꼰꾁()))
            {
                urlStatusOnline = a.gv.꽍꽌().Replace(a.gv.꽍꼫(), a.gv.꽍꽤());
            }
            else if (environmentPath.StartsWith(a.gv.꽍꾂()) || environmentPath.StartsWith(a.gv.꼨꾔()))
            {
                urlStatusOnline = a.gv.꽍꽌().Replace(a.gv.꽍꼫(), a.gv.꽍꽖());
            }
            else
            {
                urlStatusOnline = a.gv.꽍꽌().Replace(a.gv.꽍꼫(), a.gv.꽍꾔());
            }

            garveLiaDataPath = urlProxy;

            // The integration URL always equals the status URL.
            urlBlueMoonApp = urlStatusOnline;
            #endregion
        }

        /// <summary>
        /// Always returns true and reads nothing.
        /// </summary>
        public static bool ObterValoresGarveLiaBlueMoon()
        {
            return true;
        }
        #endregion

        #region Métodos auxiliares

        /// <summary>
        /// Verifica se o serviço retornou 503, caso retorne tenta novamente no máximo 3 vezes com 2 segundos de intervalo.
        /// </summary>
        /// <param name="responseStatusCode">Status que o serviço retornou.</param>
        /// <param name="numTry">Número da tentantiva, deve ser enviado à variável, caso este valor seja menor que 3 o método retorna que pode postar novamente.</param>
        /// <returns>Falso caso não seja necessário tenta o post novamente, Verdadeiro caso deve ser tentado novamente</returns>
        private static bool Post(HttpStatusCode responseStatusCode, ref int numTry)
        {
            bool proseguir = false;

            if (responseStatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // Sleeps inside TryPost while retries remain, which blocks the calling thread.
                proseguir = TryPost(ref numTry);
            }
            else
            {
                proseguir = false;
            }

            return proseguir;
        }

        /// <summary>
        /// Tenta 3 vezes o POST com intervalo de 2 segundos.
        /// </summary>
        /// <param name="numTry">Número de tentativas, deve ser mantido na mesma variável para conseguir cumprir este requisito.</param>
        /// <returns>Verdadeiro caso deva tentar de novo, falso caso tenha terminado a tentativa.</returns>
        private static bool TryPost(ref int numTry)
        {
            bool prossegue = numTry < NumberOfTries;
            if (prossegue)
            {
                numTry++;
                Thread.Sleep(_milisegundos);
            }

            return prossegue;
        }

        /// <summary>
        /// Runs once per AppDomain; if anything here throws, the type can no longer be used.
        /// </summary>
        static GarveLiaApi()
        {
            ObterVariaveisAmbiente(out UrlGarveLia,
            out DataPathOnline,
            out UrlStatusOnline,
            out UrlBlueMoonApp);

            // Created after the URLs, and shared by every call.
            _http = new GarveLiaHttp();
        }
        #endregion
    }
}
