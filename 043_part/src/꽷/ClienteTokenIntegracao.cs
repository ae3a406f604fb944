/*
 * Fetches an OAuth 2.0 access token by posting form-encoded credentials to a token endpoint and
 * caches it in memory with an expiry time. ObterToken returns the cached token while it is more
 * than five minutes from expiry, otherwise calls RenovarToken, which blocks on
 * SolicitarTokenAsync; a successful response goes through ProcessarRespostaToken, which stores
 * token and expiry. Failures are logged and turned into false or null rather than thrown, and
 * InvalidarToken clears the cache so the next call requests a new token.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using a;

namespace 꽷
{
    /// <summary>
    /// Obtém e mantém em cache o token OAuth 2.0 da integração
    /// </summary>
    internal class ClienteTokenIntegracao
    {
        private const int TimeoutSegundos = 30;
        /// <summary>
        /// Safety margin: a token is treated as expired this many minutes before its recorded
        /// expiry.
        /// </summary>
        private const int MargemExpiracaoMinutos = 5;

        private readonly global::꽀.ConnectCredentials configuracao;
        private string urlBase;
        private string tokenEmCache;
        /// <summary>
        /// MinValue means no token, so TokenValido fails until a successful response sets a real
        /// time.
        /// </summary>
        private DateTime expiracaoToken = DateTime.MinValue;

        public ClienteTokenIntegracao(MultiConexaoSybase oConexao)
        {
            try
            {
                configuracao = global::꽀.ConnectCredentials.GetInstance();
                configuracao.Load(oConexao);

                // Only the second URL is kept; it becomes the prefix of the token endpoint.
                var (host, instancia) = global::꽀.BenefitsFeatureFlag.ConnectEnvironment.GetUrls();
                urlBase = instancia;
            }
            catch (Exception ex)
            {
                // On failure the object is still constructed with urlBase left null, so later
                // token requests fail and ObterToken returns null.
                global::꽀.FieldFormatting.LogDetail(gv.꼘꾐() + ex.Message, gv.꼘꽪());
            }
        }

        public string ObterToken()
        {
            try
            {
                if (TokenValido())
                {
                    return tokenEmCache;
                }

                if (RenovarToken())
                {
                    return tokenEmCache;
                }

                return null;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼘꼰() + ex.Message, gv.꼘꽪());
                return null;
            }
        }
        private bool TokenValido()
        {
            try
            {
                if (string.IsNullOrEmpty(tokenEmCache))
                {
                    return false;
                }

                // Example: an expiry at 10:30 keeps the token valid until just before 10:25, since
                // now plus five minutes must stay earlier than the expiry.
                return DateTime.Now.AddMinutes(MargemExpiracaoMinutos) < expiracaoToken;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼘꾃() + ex.Message, gv.꼘꽪());
                return false;
            }
        }

        private bool RenovarToken()
        {
            try
            {
                // Runs the async request on the thread pool and blocks the caller on Result until
                // it finishes; an exception surfaces wrapped in an AggregateException and is
                // logged here.
                return Task.Run(async () => await SolicitarTokenAsync()).Result;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼘꽩() + ex.Message, gv.꼘꽪());
                return false;
            }
        }

        private async Task<bool> SolicitarTokenAsync()
        {
            try
            {
                var urlToken = urlBase + gv.꼚꼶();

                var requestTokenData = new Dictionary<string, string>
                {
                    { gv.꽫꽛(), configuracao.GetClientId() },
                    { gv.꽫꽑(), configuracao.GetClientSecret() },
                    { gv.꽫꽂(), configuracao.GetUserName() }
                };

                // Solicitar token OAuth 2.0
                using (var requestTokenMessage = new HttpRequestMessage(HttpMethod.Post, urlToken))
                {
                    requestTokenMessage.Content = new FormUrlEncodedContent(requestTokenData);

                    using (var responseMessage = await DorleVexCore.Atendimento.Services.HttpClientStaticWrapper.SendAsync(requestTokenMessage, TimeoutSegundos))
                    {
                        var tokenJson = await responseMessage.Content.ReadAsStringAsync();

                        // The body is read before the status check; on a non-success status only
                        // the status code is logged and the body is discarded.
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            return ProcessarRespostaToken(tokenJson);
                        }

                        global::꽀.FieldFormatting.LogDetail(string.Format(gv.꼝꽧(), responseMessage.StatusCode), gv.꼘꽪());
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼚꾒() + ex.Message, gv.꼘꽪());
                return false;
            }
        }

        private bool ProcessarRespostaToken(string respostaJson)
        {
            try
            {
                // A body that is not valid JSON throws and is logged; JSON without an access token
                // is rejected below and leaves the cache unchanged.
                var resposta = JsonConvert.DeserializeObject<TokenResponse>(respostaJson);

                if (resposta != null && !string.IsNullOrEmpty(resposta.AccessToken))
                {
                    tokenEmCache = resposta.AccessToken;

                    // Calcular momento de expiração (em segundos)
                    var expiresIn = resposta.RefreshExpiresIn > 0 ? resposta.RefreshExpiresIn : 300; // padrão de 5 minutos
                    // Example: RefreshExpiresIn of 1800 sets expiry 30 minutes from now; zero or
                    // negative falls back to 300 seconds.
                    expiracaoToken = DateTime.Now.AddSeconds(expiresIn);


                    return true;
                }
                else
                {
                    global::꽀.FieldFormatting.LogDetail(gv.꽫꾄(), gv.꼘꽪());
                    return false;
                }
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼘꼠() + ex.Message, gv.꼘꽪());
                return false;
            }
        }

        public void InvalidarToken()
        {
            try
            {
                // Clearing both fields makes TokenValido fail, forcing a new request on the next
                // ObterToken.
                tokenEmCache = null;
                expiracaoToken = DateTime.MinValue;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(gv.꼘꽍() + ex.Message, gv.꼘꽪());
            }
        }
    }
}
