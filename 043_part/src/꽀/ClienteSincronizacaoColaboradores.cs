/*
 * Sends employee records, one DataRow at a time, to a remote HTTP API, getting an access token
 * from a separate auth endpoint first. The constructor loads credentials and both base URLs once.
 * SincronizarColaborador then drives each call: it checks or renews the cached token and turns the
 * row into nested dictionaries, either a short removal form or a full form with employee,
 * organization and event sections. It then serializes that to JSON and posts it. The fields
 * accessToken and tokenExpiraEm are written by the token parser, cleared on a 401 and read before
 * every attempt. Up to three attempts are made with a fixed two-second pause, except after a 400
 * or when no payload can be built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using 꽷;

namespace 꽀
{
    /// <summary>
    /// Cliente responsável por comunicar-se com a API v2 para sincronização de colaboradores
    /// </summary>
    internal class ClienteSincronizacaoColaboradores
    {
        // Caminho do endpoint de token
        private const string TokenPath = "/realms/external-integration/protocol/openid-connect/token";
        // Endpoint v2 de sincronização de employees
        private const string EmployeesPath = "/employee-webhook/v2/employees";
        // Máximo de retentativas em caso de falha de conexão
        private const int MaxTentativas = 3;
        // Timeout em segundos para cada chamada HTTP
        private const int TimeoutSegundos = 30;
        // Delay base entre retentativas em milissegundos
        private const int DelayBaseMs = 2000;
        // Margem em minutos para renovar o token antes de expirar
        private const int MargemRenovacaoMinutos = 5;

        private readonly HttpClient httpClient;
        private readonly ConnectCredentials credenciais;
        private string apiBaseUrl;
        private string authBaseUrl;

        // Cache do access_token + instante em que expira
        private string accessToken = null;
        /// <summary>
        /// Together with a null token this means no usable token, and TokenValido then asks for
        /// renewal.
        /// </summary>
        private DateTime tokenExpiraEm = DateTime.MinValue;
        /// <summary>
        /// Set only when the constructor finishes loading credentials and URLs; when false, every
        /// SincronizarColaborador call fails at once without any network traffic.
        /// </summary>
        private bool inicializado;

        public ClienteSincronizacaoColaboradores(MultiConexaoSybase conexao)
        {
            // Any exception here is swallowed and only leaves inicializado false, so bad
            // configuration shows up later as the error returned by each sync call rather than as
            // a constructor failure.
            try
            {
                // HttpClient sem BaseAddress
                httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSegundos) };
                credenciais = ConnectCredentials.GetInstance();
                // Credentials are read through the given Sybase connection before the URLs are
                // resolved; a failure here skips the URL lookup as well.
                credenciais.Load(conexao);

                // GetUrls yields two bases: the first prefixes the employee endpoint in
                // EnviarAsync, the second the token endpoint in SolicitarTokenAsync.
                var (baseApi, baseAuth) = BenefitsFeatureFlag.ConnectEnvironment.GetUrls();
                apiBaseUrl = baseApi;
                authBaseUrl = baseAuth;

                inicializado = true;
            }
            catch 
            {
                inicializado = false;
            }
        }

        /// <summary>
        /// Sincroniza uma operação de colaborador. Lida com tokenização, serialização e retentativas.
        /// </summary>
        public (bool sucesso, string valor_operacao, string erro) SincronizarColaborador(DataRow linha)
        {
            // Returns (success, message id, error text); the message id can be null even on
            // success when the reply carries none.
            if (!inicializado)
            {
                FieldFormatting.LogDetail(a.gv.꽫꽧(), a.gv.꽫꾁());
                return (false, null, a.gv.꽫꽧());
            }

            // Trace with MaxTentativas 3: attempt 1 gets a 500, logs and sleeps 2 s; attempt 2
            // times out and sleeps 2 s; attempt 3 fails, skips the sleep, leaves the loop and
            // reaches the final log and return. The pause stays at DelayBaseMs each time and does
            // not grow.
            int tentativa = 0;
            while (tentativa < MaxTentativas)
            {
                tentativa++;
                try
                {
                    // The token is renewed only when missing or within five minutes of expiry; a
                    // failed renewal uses up an attempt, and on the last one it returns its own
                    // error instead of the generic exhausted message.
                    if (!this.TokenValido() && !this.RenovarToken())
                    {
                        if (tentativa < MaxTentativas)
                        {
                            System.Threading.Thread.Sleep(DelayBaseMs);
                            continue;
                        }
                        return (false, null, a.gv.꽫꼭());
                    }

                    // A null payload means the row failed validation or conversion; retrying the
                    // same row would give the same result, so the method returns at once.
                    var payload = this.MontarPayload(linha);
                    if (payload == null)
                    {
                        FieldFormatting.LogDetail(a.gv.꽫꼛(), a.gv.꽫꾁());
                        return (false, null, a.gv.꽫꼛());
                    }

                    // Exceções de infraestrutura propagam como AggregateException
                    // e são capturadas pelo try/catch externo abaixo.
                    var (sucesso, messageId, erroEnvio, temErroCliente) = Task.Run(async () =>
                        await this.EnviarAsync(payload)).Result;

                    if (sucesso)
                        return (true, messageId, null);

                    // temErroCliente is true only for HTTP 400; other statuses such as 401 or 500
                    // fall through to a retry, and a 401 has already cleared the token so the next
                    // attempt fetches a new one.
                    if (temErroCliente)
                    {
                        // HTTP 400 - erro de dados, sem retentativa
                        return (false, null, erroEnvio);
                    }

                    // Demais falhas - retentar
                    if (tentativa < MaxTentativas)
                    {
                        FieldFormatting.Log(string.Format(a.gv.꽫꼸(), tentativa), a.gv.꽫꾁());
                        System.Threading.Thread.Sleep(DelayBaseMs);
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions that escape the try, from token handling, payload building or the
                    // blocking Result, are logged with the attempt number and retried like other
                    // failures.
                    FieldFormatting.LogDetail(string.Format(a.gv.꽫꾆(), tentativa, exc.Message), a.gv.꽫꾁());
                    if (tentativa < MaxTentativas)
                        System.Threading.Thread.Sleep(DelayBaseMs);
                }
            }

            // Reached only when every attempt ended without success or an early return.
            FieldFormatting.LogDetail(string.Format(a.gv.꽫꽁(), MaxTentativas), a.gv.꽫꾁());
            return (false, null, string.Format(a.gv.꽫꽁(), MaxTentativas));
        }

        /// <summary>
        /// Verifica se o token atual é válido (com margem de 5 minutos).
        /// Evita renovar o token a cada request.
        /// </summary>
        private bool TokenValido()
        {
            // Example: with ExpiresIn 3600 the token counts as valid until 55 minutes after it was
            // received; with the fallback of 300 seconds, now plus five minutes is never before
            // the expiry, so the check fails and the next call renews it.
            if (string.IsNullOrEmpty(accessToken))
                return false;

            // Renova com margem de 5 minutos antes de expirar
            return DateTime.Now.AddMinutes(MargemRenovacaoMinutos) < tokenExpiraEm;
        }

        private bool RenovarToken()
        {
            try
            {
                // Blocks the caller on the async request; Task.Run runs it on a thread-pool thread
                // so its awaits do not need the caller's synchronization context. Exceptions
                // arrive wrapped and end in the catch below as false.
                return Task.Run(async () => await this.RenovarTokenAsync()).Result;
            }
            catch (Exception ex)
            {
                FieldFormatting.LogDetail(a.gv.꽫꽳() + ex.Message, a.gv.꽫꾁());
                return false;
            }
        }

        private async Task<bool> SolicitarTokenAsync()
        {
            try
            {
                // The token URL is the auth base followed by a fixed path, and the parameters
                // travel form-urlencoded in the POST body.
                var url = string.Concat(this.authBaseUrl, a.gv.꼚꼶());
                var parametros = this.MontarParametrosToken();

                using (var requisicao = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    requisicao.Content = new FormUrlEncodedContent(parametros);

                    // The request goes through the shared wrapper with the 30-second limit; the
                    // body is read before the status check because both branches use it.
                    using (var resposta = await global::DorleVexCore.Atendimento.Services.HttpClientStaticWrapper.SendAsync(requisicao, TimeoutSegundos))
                    {
                        var conteudo = await resposta.Content.ReadAsStringAsync();

                        // Even a 2xx reply can fail here if its JSON holds no access token.
                        if (resposta.IsSuccessStatusCode)
                            return this.ProcessarRespostaToken(conteudo);

                        FieldFormatting.LogDetail(string.Format(a.gv.꼚꼟(), resposta.StatusCode, conteudo), a.gv.꽫꾁());
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Network errors, timeouts and JSON parse errors all become false, so the caller
                // only learns that renewal failed.
                FieldFormatting.LogDetail(string.Concat(a.gv.꼚꾒(), ex.Message), a.gv.꽫꾁());
                return false;
            }
        }

        /// <summary>
        /// Three form fields from the loaded ConnectCredentials: client id, client secret and user
        /// name, each under its own key.
        /// </summary>
        private Dictionary<string, string> MontarParametrosToken() => new Dictionary<string, string>
        {
            { a.gv.꽫꽛(), this.credenciais.GetClientId() },
            { a.gv.꽫꽑(), this.credenciais.GetClientSecret() },
            { a.gv.꽫꽂(), this.credenciais.GetUserName() }
        };

        private bool ProcessarRespostaToken(string conteudo)
        {
            // JsonConvert returns null for an empty body; that case and a missing token are both
            // handled as failure below, while malformed JSON throws into the caller's catch.
            var token = JsonConvert.DeserializeObject<global::꽷.TokenResponse>(conteudo);

            if (token != null && !string.IsNullOrEmpty(token.AccessToken))
            {
                this.accessToken = token.AccessToken;
                // An ExpiresIn of zero or less falls back to 300 seconds; the expiry is kept in
                // local time, matching the DateTime.Now used by TokenValido.
                var segundos = token.ExpiresIn > 0 ? token.ExpiresIn : 300;
                this.tokenExpiraEm = DateTime.Now.AddSeconds(segundos);
                return true;
            }

            FieldFormatting.LogDetail(a.gv.꽫꾄(), a.gv.꽫꾁());
            return false;
        }

        private object MontarPayload(DataRow linha)
        {
            try
            {
                // The event type decides the shape: one value yields the short removal payload
                // without ValidarLinha, anything else is validated and gets the full payload.
                // ToUpper lets lower-case values match, and DBNull gives an empty string here.
                var tipoEvento = linha[a.gv.꽫꽟()]?.ToString()?.ToUpper();

                if (tipoEvento == a.gv.꽫꼬())
                    return this.MontarPayloadExclusao(linha);

                // Runs only for non-removal events; its ArgumentException lands in the catch
                // below.
                this.ValidarLinha(linha);

                // Top-level keys: a UTC timestamp in a fixed format, the upper-cased event type,
                // and the employee, organization and event-data sections built below.
                return new Dictionary<string, object>
                {
                    { a.gv.꽫꽭(), DateTime.UtcNow.ToString(a.gv.꽫꽱()) },
                    { a.gv.꽫꾖(), tipoEvento },
                    { a.gv.꽫꾎(), this.MontarEmployee(linha) },
                    { a.gv.꽫꾌(), this.MontarOrganization(linha) },
                    { a.gv.꽫꼤(), this.MontarEventData(linha) }
                };
            }
            catch (Exception ex)
            {
                // Validation or conversion errors from any builder end here, are logged, and
                // become null, which the caller reports without retrying.
                FieldFormatting.LogDetail(a.gv.꽫꽙() + ex.Message, a.gv.꽫꾁());
                return null;
            }
        }

        private object MontarPayloadExclusao(DataRow linha)
        {
            try
            {
                // For removal, only the two identifying fields must be non-empty and the two
                // event-data fields non-null; the rest of the row is ignored.
                if (linha[a.gv.꽫꾀()] == null || linha[a.gv.꽫꾀()] == DBNull.Value || string.IsNullOrEmpty(linha[a.gv.꽫꾀()].ToString()))
                    throw new ArgumentException(a.gv.꽫꽺());

                if (linha[a.gv.꽫꼞()] == null || linha[a.gv.꽫꼞()] == DBNull.Value || string.IsNullOrEmpty(linha[a.gv.꽫꼞()].ToString()))
                    throw new ArgumentException(a.gv.꽫꼢());

                if (linha[a.gv.꽫꾏()] == null || linha[a.gv.꽫꾏()] == DBNull.Value)
                    throw new ArgumentException(a.gv.꽫꽈());

                if (linha[a.gv.꽫꾓()] == null || linha[a.gv.꽫꾓()] == DBNull.Value)
                    throw new ArgumentException(a.gv.꼻꽀());

                // The event type is written as the fixed removal value, not the row's text;
                // employee and organization each hold a single identifier, and event data has the
                // same nested shape as MontarEventData.
                return new Dictionary<string, object>
                {
                    { a.gv.꽫꽭(), DateTime.UtcNow.ToString(a.gv.꽫꽱()) },
                    { a.gv.꽫꾖(), a.gv.꽫꼬() },
                    {
                        a.gv.꽫꾎(),
                        new Dictionary<string, object>
                        {
                            { a.gv.꼻꽫(), FieldFormatting.StripFormatting(linha[a.gv.꽫꾀()]?.ToString()) }
                        }
                    },
                    {
                        a.gv.꽫꾌(),
                        new Dictionary<string, object>
                        {
                            { a.gv.꼻꼻(), linha[a.gv.꽫꼞()]?.ToString()?.Trim() }
                        }
                    },
                    {
                        a.gv.꽫꼤(),
                        new Dictionary<string, object>
                        {
                            {
                                a.gv.꼻꼨(),
                                new Dictionary<string, object>
                                {
                                    { a.gv.꼻꽒(), linha[a.gv.꽫꾏()].ToString() },
                                    { a.gv.꼻꾈(), linha[a.gv.꽫꾓()].ToString() }
                                }
                            }
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so MontarPayload logs the same failure a second time before
                // returning null.
                FieldFormatting.LogDetail(a.gv.꼻꽷() + ex.Message, a.gv.꽫꾁());
                throw;
            }
        }

        private Dictionary<string, object> MontarEmployee(DataRow linha)
        {
            // These three entries are always present; ValidarLinha has already checked their
            // columns, which is why ToString and Trim are called without null checks.
            var employee = new Dictionary<string, object>
            {
                { a.gv.꼻꽫(), FieldFormatting.StripFormatting(linha[a.gv.꽫꾀()].ToString()) },
                { a.gv.꼻꽇(), linha[a.gv.꼻꽋()].ToString().Trim() },
                { a.gv.꼻꽰(), FieldFormatting.FormatDate(linha[a.gv.꼻꾅()]) }
            };

            // Optional values go through AdicionarSeValido, so an empty result leaves the key out
            // of the JSON rather than sending an empty string.
            this.AdicionarSeValido(employee, a.gv.꼻꼲(), FieldFormatting.FormatDateTime(linha[a.gv.꼻꽿()]));
            this.AdicionarSeValido(employee, a.gv.꼻꾉(), FieldFormatting.BuildPhoneNumber(linha[a.gv.꼻꽄()], linha[a.gv.꼻꼵()]));
            this.AdicionarSeValido(employee, a.gv.꼻꾐(), FieldFormatting.GetText(linha, a.gv.꼻꽪()));

            return employee;
        }

        private Dictionary<string, object> MontarOrganization(DataRow linha)
        {
            // The first flag is true only when one column does not convert to 1 and IsEligible
            // accepts four others; a DBNull in the converted column makes Convert.ToInt32 throw,
            // which MontarPayload turns into a null payload.
            var organizacao = new Dictionary<string, object>
            {
                { a.gv.꼻꼰(), Convert.ToInt32(linha[a.gv.꼻꾃()]) != 1 && FieldFormatting.IsEligible(linha[a.gv.꼻꽩()], linha[a.gv.꼻꼠()], linha[a.gv.꼻꽍()], linha[a.gv.꼻꼴()]) }
            };
            this.AdicionarSeValido(organizacao, a.gv.꼻꽗(), linha[a.gv.꽫꾊()]?.ToString());
            this.AdicionarSeValido(organizacao, a.gv.꼻꽮(), FieldFormatting.ResolveSituation(linha[a.gv.꼻꽍()], linha[a.gv.꼻꼠()]));
            this.AdicionarSeValido(organizacao, a.gv.꼻꼻(), FieldFormatting.GetPreferredValue(linha));

            // The date column is optional: DBNull skips it, otherwise it is converted and written
            // with a fixed pattern.
            if (linha[a.gv.꼻꽣()] != null && linha[a.gv.꼻꽣()] != DBNull.Value)
            {
                var data = Convert.ToDateTime(linha[a.gv.꼻꽣()]);
                this.AdicionarSeValido(organizacao, a.gv.꼻꽃(), data.ToString(a.gv.꼻꽦()));
            }

            this.AdicionarSeValido(organizacao, a.gv.꼻꽎(), FieldFormatting.GetText(linha, a.gv.꼻꽼()));
            // The category result is kept in a variable because it also steers two entries further
            // down, not only its own key.
            var classificacao = FieldFormatting.ResolveCategory(linha[a.gv.꼻꽵()], linha[a.gv.꼻꼹()]);
            this.AdicionarSeValido(organizacao, a.gv.꼻꼺(), classificacao);
            this.AdicionarSeValido(organizacao, a.gv.꼻꼥(), FieldFormatting.GetText(linha, a.gv.꼻꼦()));
            this.AdicionarSeValido(organizacao, a.gv.꼻꽆(), FieldFormatting.GetText(linha, a.gv.꼻꽏()));
            this.AdicionarSeValido(organizacao, a.gv.꼻꾑(), FieldFormatting.GetText(linha, a.gv.꼻꼱()));
            this.AdicionarSeValido(organizacao, a.gv.꼻꾊(), FieldFormatting.GetText(linha, a.gv.꼻꽟()));
            this.AdicionarSeValido(organizacao, a.gv.꼻꽌(), FieldFormatting.GetText(linha, a.gv.꼻꼫()));
            this.AdicionarSeValido(organizacao, a.gv.꼻꽤(), FieldFormatting.GetText(linha, a.gv.꼻꾂()));
            this.AdicionarSeValido(organizacao, a.gv.꼻꽖(), FieldFormatting.MapIndicator(linha[a.gv.꼻꾔()]));

            // The group description is added for every category except one value.
            if (classificacao != a.gv.꼻꽢())
                this.AdicionarSeValido(organizacao, a.gv.꼻꾋(), FieldFormatting.DescribeGroup(linha[a.gv.꼻꽐()]));

            // One key gets a value picked by category: for the first value a kind description of
            // the column also passed to ResolveCategory, for a second value the category text
            // itself, and for any other a class description of that column.
            var valor = (classificacao == a.gv.꼻꽢()) ? FieldFormatting.DescribeKind(linha[a.gv.꼻꼹()]) :
                        (classificacao == a.gv.꼻꼾()) ? classificacao : FieldFormatting.DescribeClass(linha[a.gv.꼻꼹()]);
            this.AdicionarSeValido(organizacao, a.gv.꼻꼩(), valor);
            this.AdicionarSeValido(organizacao, a.gv.꼻꼘(), FieldFormatting.GetText(linha, a.gv.꼻꼣()));

            return organizacao;
        }

        /// <summary>
        /// Carries the two event-data columns as text inside one nested object; ValidarLinha has
        /// already rejected DBNull for both.
        /// </summary>
        private Dictionary<string, object> MontarEventData(DataRow linha) => new Dictionary<string, object>
        {
            {
                a.gv.꼻꼨(),
                new Dictionary<string, object>
                {
                    { a.gv.꼻꽒(), linha[a.gv.꽫꾏()].ToString() },
                    { a.gv.꼻꾈(), linha[a.gv.꽫꾓()].ToString() }
                }
            }
        };

        /// <summary>
        /// Uses the indexer, so a repeated key replaces the earlier value instead of throwing as
        /// Add would; HasText decides what counts as empty.
        /// </summary>
        private void AdicionarSeValido(Dictionary<string, object> destino, string chave, string valor)
        {
            if (FieldFormatting.HasText(valor))
                destino[chave] = valor;
        }

        private void ValidarLinha(DataRow linha)
        {
            // Every rule is checked and failures are collected, so a row missing several fields
            // reports all of them in one exception message.
            var erros = new List<string>();

            if (linha[a.gv.꽫꽟()] == null || linha[a.gv.꽫꽟()] == DBNull.Value || string.IsNullOrEmpty(linha[a.gv.꽫꽟()].ToString()))
                erros.Add(a.gv.꼻꼮());

            // Aceita letras maiusculas/minusculas (ex: dei_event e DEI_EVENT)
            var tipoEvento = linha[a.gv.꽫꽟()]?.ToString();
            // The event type must be one of three values, compared ignoring case; an empty value
            // has already been recorded above and is not reported twice.
            if (!string.IsNullOrWhiteSpace(tipoEvento) &&
                !new[] { a.gv.꼻꾗(), a.gv.꼻꽯(), a.gv.꽫꼬() }.Contains(tipoEvento.ToUpper(), StringComparer.OrdinalIgnoreCase))
            {
                erros.Add(a.gv.꼻꽻());
            }

            if (linha[a.gv.꽫꾀()] == null || linha[a.gv.꽫꾀()] == DBNull.Value || string.IsNullOrEmpty(linha[a.gv.꽫꾀()].ToString()))
                erros.Add(a.gv.꼻꽥());

            if (linha[a.gv.꼻꽋()] == null || linha[a.gv.꼻꽋()] == DBNull.Value || string.IsNullOrEmpty(linha[a.gv.꼻꽋()].ToString()))
                erros.Add(a.gv.꼻꽸());

            // The date and both event-data columns are checked only against null and DBNull, not
            // empty text.
            if (linha[a.gv.꼻꾅()] == null || linha[a.gv.꼻꾅()] == DBNull.Value)
                erros.Add(a.gv.꼻꼚());

            if (linha[a.gv.꽫꾏()] == null || linha[a.gv.꽫꾏()] == DBNull.Value)
                erros.Add(a.gv.꼻꽹());

            if (linha[a.gv.꽫꾓()] == null || linha[a.gv.꽫꾓()] == DBNull.Value)
                erros.Add(a.gv.꼻꽜());

            // The message is a fixed prefix followed by the errors joined with a separator string.
            if (erros.Any())
                throw new ArgumentException(a.gv.꼻꽾() + string.Join(a.gv.꼻꾍(), erros));
        }

        private async Task<(bool sucesso, string message_id, string error, bool temErroCliente)> EnviarAsync(object payload)
        {
            try
            {
                // Indented formatting only adds whitespace to the body.
                var json = JsonConvert.SerializeObject(payload, Formatting.Indented);
                var url = string.Concat(this.apiBaseUrl, a.gv.꼚꽞());

                using (var requisicao = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    // Three headers: the cached access token after a fixed prefix, a fixed header
                    // whose value is also the body's media type, and a new trace id.
                    requisicao.Headers.Add(a.gv.꽗꽖(), string.Concat(a.gv.꼚꼧(), this.accessToken));
                    requisicao.Headers.Add(a.gv.꽒꽎(), a.gv.꽋꽽());
                    // A trace id is generated per attempt, so retries of one row carry different
                    // ids.
                    requisicao.Headers.Add(a.gv.꼚꽝(), this.GerarIdRastreamento());

                    requisicao.Content = new StringContent(json, Encoding.UTF8, a.gv.꽋꽽());

                    using (var resposta = await global::DorleVexCore.Atendimento.Services.HttpClientStaticWrapper.SendAsync(requisicao, TimeoutSegundos))
                    {
                        var conteudo = await resposta.Content.ReadAsStringAsync();

                        // Any 2xx counts as delivered; ProcessarRespostaSucesso only tries to
                        // extract a message id.
                        if (resposta.IsSuccessStatusCode)
                        {
                            var (ok, message_id) = this.ProcessarRespostaSucesso(conteudo);
                            return (ok, message_id, null, false);
                        }

                        // Non-2xx replies go to ProcessarRespostaErro, which decides whether the
                        // caller may retry and may clear the token.
                        var (error_msg, temErroCliente) = this.ProcessarRespostaErro(resposta.StatusCode, conteudo);
                        return (false, null, error_msg, temErroCliente);
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                // HttpRequestException, TaskCanceledException (which HttpClient uses for timeouts)
                // and any other exception all come back as failures with temErroCliente false, so
                // the caller retries them.
                FieldFormatting.LogDetail(a.gv.꼚꼜() + ex.Message, a.gv.꽫꾁());
                return (false, null, a.gv.꼚꼜() + ex.Message, false);
            }
            catch (TaskCanceledException ex)
            {
                FieldFormatting.LogDetail(a.gv.꼚꽠() + ex.Message, a.gv.꽫꾁());
                return (false, null, a.gv.꼚꽠() + ex.Message, false);
            }
            catch (Exception ex)
            {
                FieldFormatting.LogDetail(a.gv.꼚꼽() + ex.Message, a.gv.꽫꾁());
                return (false, null, a.gv.꼚꼽() + ex.Message, false);
            }
        }

        private (bool sucesso, string message_id) ProcessarRespostaSucesso(string conteudo)
        {
            try
            {
                var resposta = JsonConvert.DeserializeObject<RespostaEnvioMensagemBeneficio>(conteudo);

                // The message id is read from a nested property; a missing object at either level
                // gives null through the ?. chain.
                var messageId = resposta?.꽾꽆?.꽾꽏;
                if (!string.IsNullOrEmpty(messageId))
                    return (true, messageId);
                // A 2xx without a message id, or with a body that fails to parse below, is still
                // reported as success with a null id.
                return (true, null);
            }
            catch (Exception ex)
            {
                FieldFormatting.LogDetail(a.gv.꼻꼳() + ex.Message + a.gv.꼻꼙() + conteudo, a.gv.꽫꾁());
                return (true, null);
            }
        }

        private (string error, bool temErroCliente) ProcessarRespostaErro(System.Net.HttpStatusCode statusCode, string conteudo)
        {
            var error_msg = FieldFormatting.ExtractErrorMessage(conteudo, statusCode);
            // Only 400 is treated as a data error that must not be retried.
            var temErroCliente = (statusCode == System.Net.HttpStatusCode.BadRequest); // HTTP 400 - erro de dados

            FieldFormatting.LogDetail(string.Format(a.gv.꼻꽡(), statusCode, conteudo), a.gv.꽫꾁());

            // Limpa cache do token em caso de 401 para forçar renovação
            if (statusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // Resetting both fields makes TokenValido return false on the next attempt, so
                // SincronizarColaborador asks for a new token before resending.
                this.accessToken = null;
                this.tokenExpiraEm = DateTime.MinValue;
            }

            return (error_msg, temErroCliente);
        }

        private string GerarIdRastreamento()
        {
            // Substring(0, 0) is always an empty string, so idLongo is the text of a single GUID;
            // idCurto is the first 16 characters of another GUID, and both are wrapped in fixed
            // prefix, separator and suffix strings.
            var idLongo = (System.Guid.NewGuid().ToString(a.gv.꼻꽽()) + System.Guid.NewGuid().ToString(a.gv.꼻꽽()).Substring(0, 0));
            var idCurto = System.Guid.NewGuid().ToString(a.gv.꼻꽽()).Substring(0, 16);

            return a.gv.꼻꽘() + idLongo + a.gv.꼻꼝() + idCurto + a.gv.꼻꽶();
        }

        private async Task<bool> RenovarTokenAsync()
        {
            // Only forwards to SolicitarTokenAsync; RenovarToken blocks on it and turns exceptions
            // into false.
            return await this.SolicitarTokenAsync();
        }
    }
}
