/*
 * Decides whether the benefits feature is on for this installation by asking a remote HTTP API,
 * caching the answer for 30 minutes and recording it in the local database. The nested
 * ConnectEnvironment turns a registry value or an environment variable into an environment name,
 * builds the API and token URLs from it, and reads the application id from the database. The
 * constructor loads the shared credentials and fixes the base URLs. IsEnabled then calls
 * CheckFlag, which reuses or renews a bearer token through RenewToken, RequestTokenAsync and
 * ParseToken, looks up the application id and runs QueryFlagAsync. The token and its expiry are
 * instance state written by ParseToken and cleared by QueryFlagAsync on a 401, so the next check
 * requests a new token.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using 꽷;

namespace 꽀
{
    /// <summary>
    /// Gerencia feature flag de benefícios via Connect API
    /// </summary>
    internal class BenefitsFeatureFlag
    {
        /// <summary>
        /// Resolve endereços do ambiente Connect API a partir da chave de registro APPKEY.
        /// </summary>
        internal static class ConnectEnvironment
        {
            /// <summary>
            /// Extrai o ambiente a partir do APPKEY via prefixo.
            /// </summary>
            public static string GetEnvironment()
            {
                // Any exception, including a registry access error, returns the same default
                // environment as the path where neither the registry nor the variable has a value.
                try
                {
                    // Walks three nested subkeys under HKLM; the null-conditional chain gives null
                    // if any subkey is missing, so the code falls through to the environment
                    // variable instead of throwing.
                    var appKey = Microsoft.Win32.Registry.LocalMachine
                        .OpenSubKey(a.gv.꽨())?
                        .OpenSubKey(a.gv.꽅())?
                        .OpenSubKey(a.gv.꽧())?
                        .GetValue(a.gv.꼰꽧());

                    if (appKey != null)
                    {
                        // The key is lowercased before the prefix tests, and a key that matches no
                        // prefix is returned in that lowercased form.
                        string key = appKey.ToString().ToLower();

                        // Prefix groups are tested in order and the first match wins, so a key
                        // that could match two groups maps to the earlier one.
                        if (key.StartsWith(a.gv.꼨꽖()) || key.StartsWith(a.gv.꼰꾁()))
                            return a.gv.꽍꽤();

                        if (key.StartsWith(a.gv.꽍꾂()) || key.StartsWith(a.gv.꼨꾔()))
                            return a.gv.꽍꽖();

                        if (key.StartsWith(a.gv.꼨꾋()))
                            return a.gv.꽍꾔();

                        // An unrecognised key becomes the environment name itself and is inserted
                        // verbatim into the URLs built by GetUrls and GetRealmUrls.
                        return key;
                    }

                    // Fallback: variável de ambiente
                    var variable = Environment.GetEnvironmentVariable(a.gv.꼚꼡());
                    // The variable is only lowercased; unlike the registry key it is not mapped
                    // through the prefix table.
                    if (!string.IsNullOrEmpty(variable))
                        return variable.ToLower();

                    return a.gv.꽍꾔();
                }
                catch
                {
                    return a.gv.꽍꾔();
                }
            }

            /// <summary>
            /// Monta as URLs base da API e do serviço de token a partir do ambiente.
            /// Retorna (urlApi, urlToken).
            /// </summary>
            public static (string apiUrl, string authUrl) GetUrls()
            {
                // If building the URLs throws, the catch returns a fixed pair instead.
                try
                {
                    var environment = GetEnvironment();

                    // The API and token URLs differ only in their prefix; both place the
                    // environment between that prefix and the same suffix.
                    var apiUrl = a.gv.꽋꽊() + environment + a.gv.꼚꼯();

                    var authUrl = a.gv.꼚꼿() + environment + a.gv.꼚꼯();

                    return (apiUrl, authUrl);
                }
                catch
                {
                    return (a.gv.꼚꽔(), a.gv.꼚꽉());
                }
            }

            /// <summary>
            /// Retorna a URL base e a URL do serviço de token, lendo primeiro do registro Windows.
            /// </summary>
            public static (string baseUrl, string authUrl) GetRealmUrls()
            {
                try
                {
                    var environment = GetEnvironment();
                    // ReadRealmUrl returns null for a missing key, a missing or empty value, or a
                    // registry error, so all of these fall through to the per-environment defaults
                    // below.
                    var baseUrl = ReadRealmUrl();
                    // The token URL always follows the environment, even when the base URL comes
                    // from the registry.
                    var authUrl = a.gv.꼚꼿() + environment + a.gv.꼚꼯();

                    if (string.IsNullOrEmpty(baseUrl))
                    {
                        // The third branch and the final else assign the same value, so any
                        // unrecognised environment gets the same base URL as that third
                        // environment.
                        if (environment == a.gv.꽍꽤())
                            baseUrl = a.gv.꼚꼷();
                        else if (environment == a.gv.꽍꽖())
                            baseUrl = a.gv.꼚꼼();
                        else if (environment == a.gv.꽍꾔())
                            baseUrl = a.gv.꼚꽚();
                        else
                            baseUrl = a.gv.꼚꽚();
                    }

                    return (baseUrl, authUrl);
                }
                catch
                {
                    return (a.gv.꼚꼪(), a.gv.꼚꽉());
                }
            }

            /// <summary>
            /// Lê do registro a URL base.
            /// </summary>
            private static string ReadRealmUrl()
            {
                try
                {
                    // The using block releases the registry key handle after the read.
                    using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(a.gv.꼚꽓()))
                    {
                        if (key == null) return null;
                        // ?.ToString() gives null when the value is absent, and that case returns
                        // null like an empty string.
                        var value = key.GetValue(a.gv.꼚꽨())?.ToString();
                        // Remove barra final para evitar double-slash na URL
                        return string.IsNullOrEmpty(value) ? null : value.TrimEnd('/');
                    }
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// Obtém o UUID da aplicação consultando o banco.
            /// </summary>
            public static Guid GetApplicationId(MultiConexaoSybase connection)
            {
                try
                {
                    // The query text and table name come from the string store, and the command is
                    // built without arguments.
                    var command = a.gv.꼴꼧();

                    var manager = new ODBCManager
                    {
                        CommandModel = command,
                        TableName = a.gv.꼴꼘()
                    };

                    using (var table = connection.GetDataTable(manager, false))
                    {
                        // Only the first row is read; a DBNull cell or text that is not a GUID
                        // both end in Guid.Empty, which CheckFlag treats as failure.
                        if (table.Rows.Count > 0 && table.Rows[0][a.gv.꽫꾓()] != System.DBNull.Value)
                        {
                            if (Guid.TryParse(table.Rows[0][a.gv.꽫꾓()].ToString(), out var applicationId))
                            {
                                return applicationId;
                            }
                        }
                    }

                    return Guid.Empty;
                }
                catch (Exception)
                {
                    // Guid.Empty is the only failure signal the method gives its caller.
                    return Guid.Empty;
                }
            }
        }

        #region Constantes

        private const string TokenPath = "/realms/external-integration/protocol/openid-connect/token";
        private const string FeatureFlagPathFormat = "/dominio-websocket-feature-flag/v1/employee-synchronization/employee_management_v2/company/{0}";
        /// <summary>
        /// Passed as the per-request timeout to the HTTP wrapper and also set as
        /// httpClient.Timeout.
        /// </summary>
        private const int RequestTimeoutSeconds = 30; // segundos
        /// <summary>
        /// Compared with the minutes elapsed since lastCheck in CacheExpired.
        /// </summary>
        private const int FlagCacheMinutes = 30; // minutos - cache da flag

        /// <summary>
        /// Sets the flag only on rows still at 0. The timestamp takes the earliest timestamp among
        /// that company's rows already at 1, so enabling more rows keeps the first activation time.
        /// CURRENT TIMESTAMP applies only when no row is enabled yet. Both placeholders take the
        /// company id.
        /// </summary>
        private const string ActivateFlagSql = @"UPDATE BETHADBA.GEBANKING_DADOS_FINTECH 
            SET FEATURE_FLAG_BENEFICIOS = 1, 
                DATA_HORA_FEATURE_FLAG = COALESCE(
                    (SELECT MIN(DATA_HORA_FEATURE_FLAG) 
                     FROM BETHADBA.GEBANKING_DADOS_FINTECH 
                     WHERE COMPANY_ID = ? AND FEATURE_FLAG_BENEFICIOS = 1),
                    CURRENT TIMESTAMP
                )
            WHERE COMPANY_ID = ? AND FEATURE_FLAG_BENEFICIOS = 0";
        /// <summary>
        /// Only rows currently at 1 are changed, so a repeated deactivation updates nothing.
        /// </summary>
        private const string DeactivateFlagSql = @"UPDATE BETHADBA.GEBANKING_DADOS_FINTECH SET FEATURE_FLAG_BENEFICIOS = 0 WHERE COMPANY_ID = ? AND FEATURE_FLAG_BENEFICIOS = 1";

        #endregion

        #region Variáveis de Instância

        /// <summary>
        /// Null means the flag has not been fetched yet, which forces a fetch on the first
        /// IsEnabled call.
        /// </summary>
        private bool? cachedFlag;
        private readonly HttpClient httpClient;
        private readonly ConnectCredentials credentials;
        private readonly MultiConexaoSybase connection;
        private string apiBaseUrl;
        private string authBaseUrl;
        /// <summary>
        /// Written by ParseToken and cleared by QueryFlagAsync when the API answers 401.
        /// </summary>
        private string accessToken;
        /// <summary>
        /// MinValue makes CacheExpired true on the first check.
        /// </summary>
        private DateTime lastCheck = DateTime.MinValue;
        /// <summary>
        /// MinValue, together with the empty token, makes TokenValid false until a token has been
        /// parsed.
        /// </summary>
        private DateTime tokenExpiry = DateTime.MinValue;

        #endregion

        #region Construtores

        /// <summary>
        /// The credentials object is a process-wide singleton, and Load reads it again from the
        /// database each time an instance is built.
        /// </summary>
        public BenefitsFeatureFlag(MultiConexaoSybase connection)
        {
            this.connection = connection;
            this.httpClient = new HttpClient();
            this.httpClient.Timeout = TimeSpan.FromSeconds(RequestTimeoutSeconds);
            this.credentials = ConnectCredentials.GetInstance();
            this.credentials.Load(connection);
            // Uses GetUrls rather than GetRealmUrls, so the registry base-URL override does not
            // apply to these requests.
            var (apiUrl, authUrl) = ConnectEnvironment.GetUrls();
            this.apiBaseUrl = apiUrl;
            this.authBaseUrl = authUrl;
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Verifica feature flag de benefícios via Connect API.
        /// Cache de 30 minutos para evitar chamadas desnecessárias.
        /// </summary>
        public bool IsEnabled()
        {
            // An exception here is logged and false is returned without caching, so the next call
            // tries again.
            try
            {
                // Consulta novamente se não há cache ou se expirou (30 min)
                if (cachedFlag == null || CacheExpired())
                {
                    // The result is cached even when CheckFlag returned false because of a missing
                    // token or application id, so that false holds for 30 minutes.
                    var enabled = CheckFlag();
                    this.cachedFlag = enabled;
                    this.lastCheck = DateTime.Now;
                    return enabled;
                }
                return this.cachedFlag.Value;
            }
            catch (Exception ex)
            {
                this.Log(a.gv.꼨꽦() + ex.Message);
                return false; // Falha segura - desativa em caso de erro
            }
        }

        #endregion

        #region Métodos Privados - Flag

        /// <summary>
        /// Verifica se precisa atualizar cache (>= 30 minutos)
        /// </summary>
        private bool CacheExpired()
        {
            // Uses local time. With lastCheck at 10:00, a call at 10:29 uses the cache and a call
            // at 10:30 fetches again.
            return DateTime.Now.Subtract(this.lastCheck).TotalMinutes >= FlagCacheMinutes;
        }

        /// <summary>
        /// Verifica feature flag via Connect API
        /// </summary>
        private bool CheckFlag()
        {
            try
            {
                // Garantir que token está válido (usa cache se ainda válido)
                if (!this.TokenValid() && !this.RenewToken())
                {
                    this.Log(a.gv.꼨꽎());
                    return false;
                }

                // Obter UUID da aplicação pelo banco
                var applicationId = ConnectEnvironment.GetApplicationId(this.connection);
                if (applicationId == Guid.Empty)
                {
                    this.Log(a.gv.꼨꽼());
                    return false;
                }

                // Consultar Connect API (async na thread síncrona)
                return Task.Run(() => this.QueryFlagAsync(applicationId)).Result;
            }
            catch (Exception ex)
            {
                this.Log(a.gv.꼨꽵() + ex.Message);
                return false;
            }
        }

        #endregion

        #region Métodos Privados - Token

        /// <summary>
        /// Verifica se token ainda é válido (buffer de 5 minutos).
        /// </summary>
        private bool TokenValid()
        {
            if (string.IsNullOrEmpty(this.accessToken))
                return false;

            // Token válido se expira em mais de 5 minutos
            return DateTime.Now.AddMinutes(5) < this.tokenExpiry;
        }

        /// <summary>
        /// Renova token OAuth 2.0
        /// </summary>
        private bool RenewToken()
        {
            try
            {
                // Same blocking pattern as the flag query; a renewal failure is logged and
                // reported as false.
                return Task.Run(() => this.RenewTokenAsync()).Result;
            }
            catch (Exception ex)
            {
                this.Log(a.gv.꽫꽳() + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Faz request de token na Connect API
        /// </summary>
        private async Task<bool> RequestTokenAsync()
        {
            try
            {
                var url = this.authBaseUrl + a.gv.꼚꼶();

                // Each form value comes from the credentials and is an empty string when Load
                // found no row or failed.
                var form = new System.Collections.Generic.Dictionary<string, string>
                {
                    { a.gv.꽫꽛(), this.credentials.GetClientId() },
                    { a.gv.꽫꽑(), this.credentials.GetClientSecret() },
                    { a.gv.꽫꽂(), this.credentials.GetUserName() }
                };

                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Content = new FormUrlEncodedContent(form);

                    // The request goes through HttpClientStaticWrapper.SendAsync with the timeout, not through this instance's
                    // httpClient.
                    using (var response = await global::DorleVexCore.Atendimento.Services.HttpClientStaticWrapper.SendAsync(request, RequestTimeoutSeconds))
                    {
                        var body = await response.Content.ReadAsStringAsync();

                        // A non-success status logs the status code and the body and returns
                        // false.
                        if (response.IsSuccessStatusCode)
                        {
                            return this.ParseToken(body);
                        }
                        else
                        {
                            this.Log(string.Format(a.gv.꼚꼟(), response.StatusCode, body));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Log(a.gv.꼚꾒() + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Parse da resposta do token
        /// </summary>
        private bool ParseToken(string body)
        {
            // A JSON error propagates to the catch in RequestTokenAsync, which logs it and returns
            // false.
            var token = JsonConvert.DeserializeObject<global::꽷.TokenResponse>(body);

            if (token != null && !string.IsNullOrEmpty(token.AccessToken))
            {
                this.accessToken = token.AccessToken;
                // A missing or zero lifetime becomes 300 s. That equals the 5-minute buffer in
                // TokenValid, so such a token counts as invalid at the next check and is renewed.
                int expiresIn = token.ExpiresIn > 0 ? token.ExpiresIn : 300; // default 5min
                this.tokenExpiry = DateTime.Now.AddSeconds(expiresIn);
                return true;
            }

            this.Log(a.gv.꽫꾄());
            return false;
        }

        #endregion

        #region Métodos Privados - Connect API

        /// <summary>
        /// Consulta feature flag via Connect API
        /// </summary>
        private async Task<bool> QueryFlagAsync(Guid applicationId)
        {
            try
            {
                // The GUID is formatted in the default hyphenated form before being inserted into
                // the path.
                var path = string.Format(a.gv.꼚꽅(), applicationId.ToString());
                var url = this.apiBaseUrl + path;

                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    // The first header carries the access token after a fixed prefix; the second
                    // sends a fixed name and value.
                    request.Headers.Add(a.gv.꽗꽖(), a.gv.꼚꼧() + this.accessToken);
                    request.Headers.Add(a.gv.꽒꽎(), a.gv.꽋꽽());

                    using (var response = await global::DorleVexCore.Atendimento.Services.HttpClientStaticWrapper.SendAsync(request, RequestTimeoutSeconds))
                    {
                        var body = await response.Content.ReadAsStringAsync();

                        if (response.IsSuccessStatusCode)
                        {
                            var flag = JsonConvert.DeserializeObject<global::꽷.EnabledResponse>(body);
                            if (flag != null)
                            {
                                // The state is written locally before returning. UpdateFlag
                                // swallows its own errors, so a database failure does not change
                                // the result.
                                this.UpdateFlag(applicationId, flag.Enabled);
                                return flag.Enabled;
                            }
                        }
                        else if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Clearing the token and expiry makes TokenValid false, so the next
                            // CheckFlag renews the token; the current check still returns false.
                            this.accessToken = null;
                            this.tokenExpiry = DateTime.MinValue;
                            this.Log(a.gv.꼚꽧());
                        }
                        else
                        {
                            this.Log(string.Format(a.gv.꼚꾁(), response.StatusCode, body));
                        }

                        // Also reached when a successful body deserializes to null.
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                this.Log(a.gv.꼚꼭() + ex.Message);
                return false;
            }
        }

        #endregion

        #region Métodos Privados - Log e UPDATE

        /// <summary>
        /// Insere entrada de log
        /// </summary>
        private void Log(string message)
        {
            // Each entry gets a new GUID and is passed a null connection.
            EventLogServico.IncluirLog(message, a.gv.꼨꼹(), Guid.NewGuid().ToString(), a.gv.꼢(), (ConexoesDBODBC.Sybase.MultiConexaoSybase)null);
        }

        /// <summary>
        /// Grava o estado da flag no banco local.
        /// </summary>
        private void UpdateFlag(Guid applicationId, bool enabled)
        {
            try
            {
                var manager = new ODBCManager
                {
                    CommandModel = enabled ? a.gv.꼨꼥() : a.gv.꼨꼺(),
                    TableName = a.gv.꼨꼦()
                };

                if (enabled)
                {
                    manager.AddArgumentsValue(a.gv.꼨꽆(), applicationId);
                    manager.AddArgumentsValue(a.gv.꽫꾓(), applicationId);
                }
                else
                {
                    manager.AddArgumentsValue(a.gv.꽫꾓(), applicationId);
                }

                this.connection.ExecuteCommand(manager, false);
            }
            catch
            {
                // Erro não bloqueante
            }
        }

        /// <summary>
        /// Renova o token de acesso.
        /// </summary>
        private async Task<bool> RenewTokenAsync()
        {
            // Just awaits RequestTokenAsync, so renewal and first acquisition use the same
            // request.
            return await this.RequestTokenAsync();
        }

        #endregion
    }
}
