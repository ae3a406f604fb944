/*
 * Gets an access token by posting client credentials to a token endpoint, caches it, and keeps one
 * HttpClient for those calls. The constructor must run first: it sets process-wide
 * ServicePointManager options and builds the client with a default header and a timeout from the
 * configuration. GetAuthTokenAsync returns the cached token while it reports valid. Otherwise it
 * posts the request, retrying on timeouts up to three attempts, and reads fields from the response
 * text with ExtrairValor. InvalidateToken clears the cache so the next call fetches again, and
 * Dispose releases the client.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using OpenArenaControlChat.Models;
using OpenArenaControlChat.Helpers;
using OpenArenaControlChat.Configuration;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace OpenArenaControlChat.Services
{
    public partial class AIAgentService
    {
        /// <summary>
        /// Created once in the constructor and reused for every token request, so the default
        /// header added there is sent on each call.
        /// </summary>
        private readonly HttpClient httpClient;
        private readonly ApiConfiguration apiConfiguration;
        /// <summary>
        /// Cached token; null until the first successful fetch, and null again after
        /// InvalidateToken.
        /// </summary>
        private AuthToken currentToken;

        public AIAgentService(ApiConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            apiConfiguration = config;

            // Configurar HttpClient otimizado para baixa latência
            var handler = new HttpClientHandler()
            {
                UseCookies = false,
                UseProxy = false, // Desabilitar proxy para conexões diretas
                PreAuthenticate = false,
                AutomaticDecompression = System.Net.DecompressionMethods.None, // Evitar compressão desnecessária
            };

            // Configurações globais para baixa latência
            ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // These ServicePointManager settings are static, so they apply process-wide and are
            // set again each time an instance is constructed.
            ServicePointManager.DefaultConnectionLimit = 100; // Aumentar pool de conexões
            ServicePointManager.Expect100Continue = false; // Remover overhead
            ServicePointManager.MaxServicePointIdleTime = 300000; // 5 minutos - manter conexões mais tempo
            // Keep-alive sends the first probe after 300000 ms idle, then one every 30000 ms.
            ServicePointManager.SetTcpKeepAlive(true, 300000, 30000); // Keep-alive TCP
            ServicePointManager.DnsRefreshTimeout = 300000; // Cache DNS por mais tempo
            ServicePointManager.CheckCertificateRevocationList = false; // Desabilitar verificação CRL para velocidade
            System.Net.WebRequest.DefaultWebProxy = null; // Evitar proxy padrão

            // With TimeoutSeconds of 30, each request is limited to 30 seconds, matching the
            // per-attempt cancellation source below.
            httpClient = new HttpClient(handler)
            {
                Timeout = TimeSpan.FromSeconds(apiConfiguration.TimeoutSeconds)
            };

            // Headers minimalistas e otimizados
            httpClient.DefaultRequestHeaders.Add(textosToken[0], textosToken[1]);
        }

        public async System.Threading.Tasks.Task<AuthToken> GetAuthTokenAsync()
        {
            try
            {
                // Verificar se o token atual ainda é válido
                if (currentToken != null && currentToken.IsValid)
                {
                    // This early return skips the network entirely; AuthToken.IsValid alone
                    // decides whether the cached token is reused.
                    return currentToken;
                }

                // Preparar requisição de autenticação
                var authRequest = new CyvaVioAuthRequest
                {
                    client_id = apiConfiguration.ClientId,
                    client_secret = apiConfiguration.ClientSecret,
                    audience = textosToken[2],
                    grant_type = textosToken[3]
                };

                // Serialized once and reused, while a new StringContent and request message are
                // built per attempt because a request message that has been sent can't be sent
                // again.
                var jsonContent = JsonHelper.SerializeObject(authRequest);

                HttpResponseMessage response = null;
                string responseContent = null;

                // Retry simples para token de autenticação (mais robusto)
                for (int tentativa = 1; tentativa <= 3; tentativa++)
                {
                    // Only a TaskCanceledException on attempts 1 and 2 is retried, after a
                    // one-second pause. A timeout on attempt 3, or any other exception, leaves the
                    // loop and reaches the outer catches. With TimeoutSeconds of 30 the worst case
                    // is about 3 × 30 + 2 = 92 seconds.
                    try
                    {
                        var content = new StringContent(jsonContent, Encoding.UTF8, textosToken[4]);

                        var authRequestMessage = new HttpRequestMessage(HttpMethod.Post, CyvaVioConfig.Auth.TokenUrl);
                        authRequestMessage.Content = content;
                        authRequestMessage.Headers.Add(textosToken[0], textosToken[1]);
                        authRequestMessage.Headers.Add(textosToken[5], textosToken[4]);

                        // Each attempt gets its own cancellation source with the same limit as the
                        // client timeout, so either limit firing surfaces as
                        // TaskCanceledException.
                        using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(apiConfiguration.TimeoutSeconds)))
                        {
                            // Configurar ServicePoint para esta requisição
                            var servicePoint = ServicePointManager.FindServicePoint(new Uri(apiConfiguration.AuthUrl));
                            // Tunes the ServicePoint for the host in AuthUrl on every attempt; the
                            // changes persist for later connections to that host.
                            servicePoint.ConnectionLeaseTimeout = 300000; // 5 minutos
                            servicePoint.ReceiveBufferSize = 8192; // Pequenos buffers para auth
                            servicePoint.UseNagleAlgorithm = false; // Desabilitar Nagle para baixa latência

                            response = await httpClient.SendAsync(authRequestMessage, cts.Token).ConfigureAwait(false);
                            responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        }
                        // Reached for any HTTP status, errors included; the status is checked only
                        // after the loop.
                        break; // Sucesso
                    }
                    catch (TaskCanceledException) when (tentativa < 3)
                    {
                        await System.Threading.Tasks.Task.Delay(1000).ConfigureAwait(false);
                        continue;
                    }
                }

                if (response == null)
                    throw new Exception(textosToken[6]);

                if (response.IsSuccessStatusCode)
                {
                    // Parse manual do JSON para evitar dependência de bibliotecas
                    var accessToken = ExtrairValor(responseContent, textosToken[7]);
                    var tokenType = ExtrairValor(responseContent, textosToken[8]);
                    
                    // When the response carries no token type, a fixed fallback from the text
                    // table is used.
                    if (string.IsNullOrEmpty(tokenType))
                        tokenType = textosToken[9];
                    
                    var expiresIn = ExtrairValor(responseContent, textosToken[10]);
                    var scope = ExtrairValor(responseContent, textosToken[11]);

                    int expiresInSeconds;
                    // Both a non-empty access token and an integer expiry are required; a missing
                    // or non-numeric expiry goes to the error branch even when a token came back.
                    if (!string.IsNullOrEmpty(accessToken) && int.TryParse(expiresIn, out expiresInSeconds))
                    {
                        // Expiry is set 300 seconds early. An expiry of 3600 gives a token that
                        // ends 3300 seconds (55 minutes) from now by the local clock, while a
                        // value under 300 gives a time already past.
                        currentToken = new AuthToken
                        {
                            Token = accessToken,
                            TokenType = tokenType,
                            ExpiresAt = DateTime.Now.AddSeconds(expiresInSeconds - 300)
                        };

                        return currentToken;
                    }
                    else
                    {
                        var error = ExtrairValor(responseContent, textosToken[12]);
                        var errorDescription = ExtrairValor(responseContent, textosToken[13]);
                        throw new Exception($"{textosToken[14]}{error}{textosToken[15]}{errorDescription}");
                    }
                }
                else
                {
                    // For a non-success status, the message carries the status code and the raw
                    // response body.
                    throw new Exception($"{textosToken[16]}{response.StatusCode}{textosToken[15]}{responseContent}");
                }
            }
            catch (HttpRequestException ex)
            {
                throw new Exception($"{textosToken[17]}{ex.Message}{textosToken[18]}", ex);
            }
            catch (TaskCanceledException ex)
            {
                throw new Exception($"{textosToken[19]}{ex.Message}{textosToken[20]}", ex);
            }
            catch (Exception ex)
            {
                // Evitar envolver exceções que já são mensagens claras
                if (ex.Message.StartsWith(textosToken[21]))
                    throw;
                    
                // Exceptions thrown earlier in this try, such as the parse and status errors, are
                // caught here too. Those whose message starts with the marker text are rethrown
                // unchanged; the rest are wrapped with a prefix and kept as the inner exception.
                throw new Exception($"{textosToken[22]}{ex.Message}", ex);
            }
        }

        /// <summary>
        /// Finds the first occurrence of the quoted key, then the first colon after it, and skips
        /// spaces and tabs. It returns either the text up to the next quote or the bare text up to
        /// a comma, closing brace or newline. For {"n": 42, "s":"x"}, key n gives "42" and key s
        /// gives "x". No match, a truncated value or any exception, including one from a null json,
        /// yields null.
        /// </summary>
        private string ExtrairValor(string json, string chave)
        {
            try
            {
                // Parse manual simples para evitar dependência de bibliotecas JSON
                var pattern = $@"""{chave}""";
                var index = json.IndexOf(pattern);
                
                if (index == -1)
                    return null;

                var valueStart = json.IndexOf(':', index);
                if (valueStart == -1)
                    return null;

                var currentPos = valueStart + 1;
                while (currentPos < json.Length && (json[currentPos] == ' ' || json[currentPos] == '\t'))
                {
                    currentPos++;
                }

                if (currentPos >= json.Length)
                    return null;

                string resultado;
                if (json[currentPos] == '"')
                {
                    currentPos++;
                    var valueEnd = json.IndexOf('"', currentPos);
                    if (valueEnd == -1)
                        return null;
                    // A quoted value ends at the very next quote character; escape sequences are
                    // not interpreted.
                    resultado = json.Substring(currentPos, valueEnd - currentPos);
                }
                else
                {
                    var valueEnd = currentPos;
                    while (valueEnd < json.Length && json[valueEnd] != ',' && json[valueEnd] != '}' && json[valueEnd] != '\n')
                    {
                        valueEnd++;
                    }
                    // Trim drops whitespace before the delimiter, so "42 ," yields "42"; a bare
                    // value with no delimiter runs to the end of the text.
                    resultado = json.Substring(currentPos, valueEnd - currentPos).Trim();
                }
                
                return resultado;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Clearing the cache makes the next GetAuthTokenAsync call request a new token, even if
        /// the old one still reported valid.
        /// </summary>
        public void InvalidateToken()
        {
            currentToken = null;
        }

        public void Dispose()
        {
            // Disposing the client also disposes the handler built in the constructor, since it
            // was passed without opting out.
            httpClient?.Dispose();
        }
    }
}
