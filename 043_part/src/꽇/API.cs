using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using atendimento.Enums;
using atendimento.Transmissao.Enums;

namespace 꽷
{
    public static class PaymentApiConstants
    {
        public const string AuthorizationHeader = "Authorization";
        public const string PaymentsEndpoint = "/api/br-iceberg-partner-integration/v1/banking/account-payables/payments";
        public const string Pay0001311 = "PAY0001311";
        public const string Pay0001301 = "PAY0001301";
        public const string Pay0001201 = "PAY0001201";
        public const string Pay0001321 = "PAY0001321";
        public const string Pay0001000 = "PAY0001000";
        public const string Pay0001001 = "PAY0001001";
        public const string Pay0001002 = "PAY0001002";
        public const string Pay0000001 = "PAY0000001";
        public const string Pay0001100 = "PAY0001100";
        public const string Pay00002000 = "PAY00002000";
        public const string Pay0001102 = "PAY0001102";
        public const string Pay0001103 = "PAY0001103";
        public const string Pay0001104 = "PAY0001104";
        public const string Pay00010000 = "PAY00010000";
        public const string Pay00010001 = "PAY00010001";
        public const string Pay00010002 = "PAY00010002";
        public const string Pay00010003 = "PAY00010003";
        public const string Pay00010004 = "PAY00010004";
        public const string Pay00010005 = "PAY00010005";
        public const string Pay00010006 = "PAY00010006";
        public const string Pay00010007 = "PAY00010007";
        public const string Pay00010008 = "PAY00010008";
        public const string Pay00010009 = "PAY00010009";
        public const string Pay00010010 = "PAY00010010";
        public const string Pay00010011 = "PAY00010011";
        public const string Pay00010012 = "PAY00010012";
        public const string Pay00010013 = "PAY00010013";
        public const string Pay00010014 = "PAY00010014";
        public const string Pay00111001 = "PAY00111001";
        public const string Pay0001101 = "PAY0001101";
        public const string Pay0011201 = "PAY0011201";
        public const string Pay0001202 = "PAY0001202";
        public const string Pay0011301 = "PAY0011301";
        public const string Pay0011311 = "PAY0011311";
        public const string Pay0011321 = "PAY0011321";
        public const string Pay0011322 = "PAY0011322";
        public const string Pay0011323 = "PAY0011323";
        public const string Pay0011324 = "PAY0011324";
        public const string Pay00010015 = "PAY00010015";
        public const string Pay00010016 = "PAY00010016";
        public const string Pay00010017 = "PAY00010017";
        public const string Pay00010018 = "PAY00010018";
        public const string Pay00010019 = "PAY00010019";
        public const string Pay00010020 = "PAY00010020";
        public const string Pay00010021 = "PAY00010021";
        public const string Pay00010022 = "PAY00010022";
        public const string Pay00010023 = "PAY00010023";
        public const string Pay00010024 = "PAY00010024";
        public const string Pay00010025 = "PAY00010025";
        public const string Pay00010026 = "PAY00010026";
        public const string Pay00010027 = "PAY00010027";
        public const string Pay1201107 = "PAY1201107";

        /// <summary>
        /// The codes are produced at load time by the accessor calls, not taken from the public
        /// constants above, so the two lists can differ.
        /// </summary>
        private static string[] knownCodes = new string[]
        {
            a.gv.꼘꽑(), a.gv.꼘꽂(), a.gv.꼘꾄(), a.gv.꼘꾖(),
            a.gv.꼘꼢(), a.gv.꼘꾏(), a.gv.꼘꽈(), a.gv.꼘꾓(),
            a.gv.꼘꽱(), a.gv.꼣꽀(), a.gv.꼣꽫(), a.gv.꼣꼻(),
            a.gv.꼣꼨(), a.gv.꼣꽒(), a.gv.꼣꾈(), a.gv.꼣꽷(),
            a.gv.꼣꽇(), a.gv.꼣꽋(), a.gv.꼣꽰(), a.gv.꼣꾅(),
            a.gv.꼣꼲(), a.gv.꼣꽿(), a.gv.꼣꾉(), a.gv.꼣꽄(),
            a.gv.꼣꼵(), a.gv.꼣꾐(), a.gv.꼣꽪(), a.gv.꼣꼰(),
            a.gv.꼣꾃(), a.gv.꼘꽭(), a.gv.꼣꽩(), a.gv.꼘꼬(),
            a.gv.꼣꼠(), a.gv.꼣꽍(), a.gv.꼣꼴(), a.gv.꼣꽗(),
            a.gv.꼣꽮(), a.gv.꼣꽣(), a.gv.꼣꽃(), a.gv.꼣꽦(),
            a.gv.꼣꽎(), a.gv.꼣꽼(), a.gv.꼣꽵(), a.gv.꼣꼹(),
            a.gv.꼣꼺(), a.gv.꼣꼥(), a.gv.꼣꼦(), a.gv.꼣꽆(),
            a.gv.꼣꽏(), a.gv.꼣꾑(), a.gv.꼣꼱(), a.gv.꼣꾊()
        };

        public static bool ContainsKnownCode(string text)
        {
            // Matches by substring, so a message holding a known code anywhere counts, including
            // codes embedded in longer text. A null text throws here; an empty text never matches
            // unless a code is itself empty.
            return knownCodes.Any((string code) => text.Contains(code));
        }
    }

    public static class DigitalAccountParameters
    {
        public const string PayrollParameter = "GEATENDIMENTO_CONTAS_PAGAR_CONTA_DIGITAL_FOLHA";
        public const string BookkeepingParameter = "GEATENDIMENTO_CONTAS_PAGAR_CONTA_DIGITAL_ESCRITA";
        public const string FeesParameter = "GEATENDIMENTO_CONTAS_PAGAR_CONTA_DIGITAL_HONORARIOS";

        /// <summary>
        /// The key is built by concatenating four parts in a fixed order; changing the order
        /// changes the key.
        /// </summary>
        public static string GetApplicationKey()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(a.gv.꼣꽟());
            builder.Append(a.gv.꼣꽌());
            builder.Append(a.gv.꼨꾏());
            builder.Append(a.gv.꽪꼿());
            return builder.ToString();
        }
    }

    public class RequestHeader
    {
        private string name;
        private string value;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }

    public class RequestHeaderList
    {
        private readonly List<RequestHeader> items;

        public RequestHeaderList()
        {
            items = new List<RequestHeader>();
        }

        /// <summary>
        /// Duplicates are kept; each name is added to the request as many times as it appears, in
        /// insertion order.
        /// </summary>
        public void Add(string name, string value)
        {
            RequestHeader header = new RequestHeader();
            header.Name = name;
            header.Value = value;
            RequestHeader item = header;
            items.Add(item);
        }

        /// <summary>
        /// Returns the live list, so changes by the caller affect later requests using this
        /// instance.
        /// </summary>
        public List<RequestHeader> GetItems()
        {
            return items;
        }
    }
}

namespace 꽇
{
    /// <summary>
    /// Wraps each verb with a single token-refresh retry; errors are logged and reported through
    /// the returned result rather than thrown.
    /// </summary>
    public class PaymentsApiClient : 꽫.ClienteHttpBase
    {
        /// <summary>
        /// Static, so all clients share one bearer token whatever credential set they use; clearing
        /// it on one instance affects every other.
        /// </summary>
        private static string accessToken;
        private readonly bool useSecondaryCredentials;
        private 꽀.LogGrupo logger;
        private 꽀.ResultadoOperacao result;

        public PaymentsApiClient(bool useSecondaryCredentials, 꽀.LogGrupo logger)
        {
            this.Logger = logger;
            this.Result = new 꽀.ResultadoOperacao(false);
            this.useSecondaryCredentials = useSecondaryCredentials;
        }

        private static string AccessToken
        {
            get { return PaymentsApiClient.accessToken; }
            set { PaymentsApiClient.accessToken = value; }
        }

        private 꽀.LogGrupo Logger
        {
            get { return this.logger; }
            set { this.logger = value; }
        }

        private 꽀.ResultadoOperacao Result
        {
            get { return this.result; }
            set { this.result = value; }
        }

        public 꽀.ResultadoOperacao Delete(string path, string body = "", 꽷.RequestHeaderList headers = null, bool authenticate = true)
        {
            return this.SendWithRetry(global::꽀.RequisicaoRestServico.EMethod.DELETE, path, body, headers, authenticate, false);
        }

        public 꽀.ResultadoOperacao Get(string path, string body = "", 꽷.RequestHeaderList headers = null, bool authenticate = true)
        {
            return this.SendWithRetry(global::꽀.RequisicaoRestServico.EMethod.GET, path, body, headers, authenticate, false);
        }

        public 꽀.ResultadoOperacao Post(string path, string body = "", 꽷.RequestHeaderList headers = null, bool authenticate = true, bool isExternal = false)
        {
            return this.SendWithRetry(global::꽀.RequisicaoRestServico.EMethod.POST, path, body, headers, authenticate, isExternal);
        }

        public 꽀.ResultadoOperacao Put(string path, string body = "", 꽷.RequestHeaderList headers = null, bool authenticate = true)
        {
            return this.SendWithRetry(global::꽀.RequisicaoRestServico.EMethod.PUT, path, body, headers, authenticate, false);
        }

        private 꽀.ResultadoOperacao Send(꽀.RequisicaoRestServico.EMethod method, string path, string body = "", 꽷.RequestHeaderList headers = null, bool authenticate = true, bool isExternal = false)
        {
            try
            {
                this.Logger.GravarLog(a.gv.꽾꾉() + path, 1L, 0L, SolutionCodes.None);
                꽀.RequisicaoRestServico request = this.CreateRequest(path, method, authenticate, isExternal);

                // A null request means authentication was refused; nothing is sent and the
                // previous Result is returned unchanged.
                if (request != null)
                {
                    if (headers != null)
                    {
                        foreach (꽷.RequestHeader header in headers.GetItems())
                        {
                            request.AdicionarCabecalho(header.Name, header.Value);
                        }
                    }

                    request.SetPostData(body);
                    request.SetEncodingPost(Encoding.UTF8.BodyName);
                    request.SetContentType(a.gv.꽋꽽());
                    request.SetAccept(a.gv.꽋꽽());
                    꽀.RespostaRestServico response = request.Enviar(a.gv.꽵());
                    // Paths with the checked suffix skip body deserialization on success, so their
                    // 2xx answers carry no parsed object.
                    this.Result = this.ParseResponse(response, path.EndsWith(a.gv.꽶꼥()));
                }
            }
            catch (Exception ex)
            {
                // On an exception the stored Result is flagged as failed and returned, so callers
                // see the last status code with a false flag rather than a new object.
                this.Result.DefinirSucesso(false);
                this.Logger.GravarLog(a.gv.꽾꾐() + path + a.gv.꽾꽪() + ex.Message, 1L, 0L, SolutionCodes.None);
            }

            // The same Result instance is kept between calls, so a call that sends nothing returns
            // whatever the prior call left.
            return this.Result;
        }

        private 꽀.ResultadoOperacao SendWithRetry(꽀.RequisicaoRestServico.EMethod method, string path, string body = "", 꽷.RequestHeaderList headers = null, bool authenticate = true, bool isExternal = false)
        {
            꽀.ResultadoOperacao response = this.Send(method, path, body, headers, authenticate, isExternal);
            long statusCode = response.Codigo();

            // A 401 clears the shared token and retries exactly once; a second 401 is only logged
            // and returned, so there is no retry loop.
            if (statusCode == 401L)
            {
                // Clearing the token is what forces Authenticate to set a fresh header value on
                // the retry, because the token is static and shared by every instance.
                PaymentsApiClient.AccessToken = a.gv.꽵();
                // The retry always passes isExternal as false, whatever the first call used, so an
                // external post is retried as an ordinary one.
                response = this.Send(method, path, body, headers, authenticate, false);

                if (response.Codigo() == 401L)
                {
                    this.Logger.GravarLog(a.gv.꽶꼦(), 1L, 0L, SolutionCodes.None);
                }
            }
            else if (statusCode == 404L)
            {
                // A 404 is logged with the same message as a repeated 401 and is not retried.
                this.Logger.GravarLog(a.gv.꽶꼦(), 1L, 0L, SolutionCodes.None);
            }

            return response;
        }

        private 꽀.RequisicaoRestServico CreateRequest(string path, 꽀.RequisicaoRestServico.EMethod method, bool authenticate = true, bool isExternal = false)
        {
            // The base address is fixed here; isExternal is accepted but not passed on.
            return this.CreateRequest(global::꽫.GarveLiaApi.UrlGarveLia, path, method, authenticate);
        }

        private 꽀.RequisicaoRestServico CreateRequest(string baseAddress, string path, 꽀.RequisicaoRestServico.EMethod method, bool authenticate = true)
        {
            꽀.RequisicaoRestServico request = base.꽀(baseAddress, path, method);

            if (authenticate)
            {
                if (this.Authenticate())
                {
                    request.AdicionarCabecalho(HttpRequestHeader.Authorization.ToString(), PaymentsApiClient.AccessToken);
                }
                else
                {
                    request = null;
                }
            }

            return request;
        }

        private bool Authenticate()
        {
            꽷.ContaIntegracao credentials;
            
            if (this.useSecondaryCredentials)
            {
                credentials = new 꽷.ListaContasCompartilhada().꽒();
            }
            else
            {
                credentials = new 꼻.ListaContasIntegracao().꽒();
            }

            // Credentials are fetched only when none are cached; otherwise the existing value is
            // reused.
            if (credentials.꾈() == null)
            {
                WebHeaderCollection noHeaders = null;
                credentials.꽀(noHeaders, a.gv.꽒꽃());
            }

            // The header value is the prefix followed by the credential value; this method never
            // returns false, so the null branch in CreateRequest is not reached from here.
            PaymentsApiClient.AccessToken = a.gv.꾂꾈() + credentials.꾈().ToString();
            return true;
        }

        private 꽀.ResultadoOperacao ParseResponse(꽀.RespostaRestServico response, bool skipBody = false)
        {
            꽀.ResultadoOperacao parsed = new 꽀.ResultadoOperacao(false);
            string message = a.gv.꽵();
            parsed.DefinirSucesso(false);
            // The status code is recorded before the switch so every branch, including failures,
            // reports it.
            parsed.DefinirCodigo((long)(int)response.GetStatusCode());

            switch (response.GetStatusCode())
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    if (!skipBody)
                    {
                        parsed.DefinirDados(JsonConvert.DeserializeObject<Pagamentos.PaymentConfirmation>(response.GetConteudo()));
                    }

                    parsed.DefinirSucesso(true);
                    break;

                case HttpStatusCode.BadRequest:
                    parsed.DefinirDados(JsonConvert.DeserializeObject<꽷.ErrorResult>(response.GetConteudo()));

                    // A 400 whose body does not deserialize leaves no error object; the result
                    // stays failed with a fixed message.
                    if (parsed.Dados() == null)
                    {
                        parsed.DefinirSucesso(false);
                        message = a.gv.꽶꽆();
                        break;
                    }

                    꽷.ErrorResult error = (꽷.ErrorResult)parsed.Dados();

                    if (error == null)
                    {
                        parsed.DefinirSucesso(false);
                        message = a.gv.꽶꽏();
                    }
                    else if (error.Code != null)
                    {
                        // A 400 counts as success when its error code is one of the known codes,
                        // so these codes are treated as acceptable outcomes rather than failures.
                        parsed.DefinirSucesso(꽷.PaymentApiConstants.ContainsKnownCode(error.Code));
                        StringBuilder builder = new StringBuilder();
                        builder.Append(error.Code);
                        builder.Append(a.gv.꽫꼶());
                        builder.Append(error.Cause);
                        // Appended to the starting message, so the logged text is the code, a
                        // separator, then the description.
                        message += builder.ToString();
                    }
                    break;

                case HttpStatusCode.Unauthorized:
                    // Clears the shared token so the retry in SendWithRetry re-authenticates.
                    PaymentsApiClient.AccessToken = a.gv.꽵();
                    message = a.gv.꽾꾃();
                    break;

                default:
                    message = string.Format(a.gv.꽶꾑(), (int)response.GetStatusCode());
                    break;
            }

            // Known-code messages are logged even on success, so accepted 400 answers still leave
            // a log entry. Empty messages are never logged or stored.
            if (!parsed.Sucesso() || 꽷.PaymentApiConstants.ContainsKnownCode(message))
            {
                if (message.Length > 0)
                {
                    this.Logger.GravarLog(message, 1L, 0L, SolutionCodes.None);
                    parsed.DefinirMensagem(message);
                }
            }

            return parsed;
        }

        public 꽀.ResultadoOperacao PostAuthenticated(string path)
        {
            꽀.ResultadoOperacao outcome = new 꽀.ResultadoOperacao(false);

            try
            {
                AtendimentoOnvioMethods credentialSource = new AtendimentoOnvioMethods();
                꽀.ResultadoOperacao credentialResult = credentialSource.Processo();

                if (credentialResult.Sucesso())
                {
                    꽷.ContaIntegracao credentials = (꽷.ContaIntegracao)credentialResult.Dados();
                    꽷.RequestHeaderList headers = new 꽷.RequestHeaderList();
                    headers.Add(a.gv.꽗꽖(), a.gv.꾂꾈() + credentials.꾈().ToString());
                    // Sent without the client's own authentication and with isExternal set; the
                    // bearer header is added explicitly from the separate credential source.
                    꽀.RequisicaoRestServico request = this.CreateRequest(path, global::꽀.RequisicaoRestServico.EMethod.POST, false, true);
                    foreach (꽷.RequestHeader header in headers.GetItems())
                    {
                        request.AdicionarCabecalho(header.Name, header.Value);
                    }

                    request.SetPostData(string.Empty);
                    request.SetEncodingPost(Encoding.UTF8.BodyName);
                    request.SetContentType(a.gv.꽋꽽());
                    request.SetAccept(a.gv.꽋꽽());
                    // The raw response is kept here so its body can be read as the answer below.
                    꽀.RespostaRestServico response = request.Enviar(a.gv.꽵());
                    outcome = this.ParseResponse(response, path.EndsWith(a.gv.꽶꼥()));
                    꽷.꽷꾑 answer = JsonConvert.DeserializeObject<꽷.꽷꾑>(response.GetConteudo());

                    // Only a positive flag in the answer replaces the outcome with a fresh
                    // success; otherwise the post result is returned as is and the raw body is
                    // logged.
                    if (answer.꽾꽸)
                    {
                        꽀.ResultadoOperacao success = new 꽀.ResultadoOperacao();
                        success.DefinirMensagem(answer.꽾꽹);
                        success.DefinirSucesso(true);
                        outcome = success;
                    }
                    else
                    {
                        this.Logger.GravarLog(a.gv.꽾꽩() + response.GetConteudo() + a.gv.꾈꽦() + answer.꽾꽹, 1L, 0L, SolutionCodes.None);
                    }
                }

                return outcome;
            }
            catch (Exception ex)
            {
                this.Logger.GravarLog(a.gv.꽾꼠() + ex.Message, 1L, 0L, SolutionCodes.None);
                return outcome;
            }
        }
    }

    public class PaymentOperationContext : 꽷.PaymentOperationContextBase
    {
        private string correlationId;
        private string operatorId;

        [JsonProperty("correlationId", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CorrelationId
        {
            get { return this.correlationId; }
            set { this.correlationId = value; }
        }

        [JsonProperty("operatorId", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string OperatorId
        {
            get { return this.operatorId; }
            set { this.operatorId = value; }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

namespace 꽷
{
    public class BankingOperation<TDetails> : BankingOperationBase<TDetails> where TDetails : BankingOperationDetails
    {
        private BankingOperationCode operationCode;
        private TDetails details;

        /// <summary>
        /// A default enum value is omitted from the JSON, so the first member of the enum cannot be
        /// sent explicitly.
        /// </summary>
        [JsonProperty("operationCode", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public BankingOperationCode OperationCode
        {
            get { return operationCode; }
            set { operationCode = value; }
        }

        /// <summary>
        /// Always serialized, so a null details object is written as null.
        /// </summary>
        [JsonProperty("details")]
        public TDetails Details
        {
            get { return details; }
            set { details = value; }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

namespace 꽇
{
    public class PixTransferDetails : 꽷.IDadosTransferenciaPix
    {
        private long keyType;
        private string key;
        private string account;
        private string bank;
        private string branch;
        private long accountType;

        [JsonProperty("keyType", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long KeyType
        {
            get { return this.keyType; }
            set { this.keyType = value; }
        }

        [JsonProperty("key", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        [JsonProperty("account", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Account
        {
            get { return this.account; }
            set { this.account = value; }
        }

        [JsonProperty("bank", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Bank
        {
            get { return this.bank; }
            set { this.bank = value; }
        }

        [JsonProperty("branch", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Branch
        {
            get { return this.branch; }
            set { this.branch = value; }
        }

        /// <summary>
        /// Without DefaultValueHandling.Ignore, an account type of zero is still written, unlike
        /// the other numeric fields.
        /// </summary>
        [JsonProperty("accountType", NullValueHandling = NullValueHandling.Ignore)]
        public long AccountType
        {
            get { return this.accountType; }
            set { this.accountType = value; }
        }

        // The getters the payment builder reads through IDadosTransferenciaPix, in this class's declaration order.
        long 꽷.IDadosTransferenciaPix.꽀() { return this.KeyType; }
        string 꽷.IDadosTransferenciaPix.꽫() { return this.Key; }
        string 꽷.IDadosTransferenciaPix.꼻() { return this.Account; }
        string 꽷.IDadosTransferenciaPix.꼨() { return this.Bank; }
        string 꽷.IDadosTransferenciaPix.꽒() { return this.Branch; }
        long 꽷.IDadosTransferenciaPix.꾈() { return this.AccountType; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class BarCodePaymentDetails : 꽷.IDadosPagamentoCodigoBarras
    {
        private string barCode;
        private DateTime dueDate;
        private string subject;
        private string documentNumber;
        private long documentType;
        private string name;
        private long type;

        [JsonProperty("barCode", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string BarCode
        {
            get { return this.barCode; }
            set { this.barCode = value; }
        }

        /// <summary>
        /// An unset DateTime equals default and is left out of the JSON rather than sent as the
        /// minimum date.
        /// </summary>
        [JsonProperty("dueDate", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime DueDate
        {
            get { return this.dueDate; }
            set { this.dueDate = value; }
        }

        [JsonProperty("subject", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Subject
        {
            get { return this.subject; }
            set { this.subject = value; }
        }

        [JsonProperty("documentNumber", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DocumentNumber
        {
            get { return this.documentNumber; }
            set { this.documentNumber = value; }
        }

        /// <summary>
        /// A zero value is omitted from the JSON because of DefaultValueHandling.Ignore, so zero
        /// cannot be sent as a real document type.
        /// </summary>
        [JsonProperty("documentType", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long DocumentType
        {
            get { return this.documentType; }
            set { this.documentType = value; }
        }

        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        // The getters the payment builder reads through IDadosPagamentoCodigoBarras, in this class's declaration order.
        string 꽷.IDadosPagamentoCodigoBarras.꽀() { return this.BarCode; }
        DateTime 꽷.IDadosPagamentoCodigoBarras.꽫() { return this.DueDate; }
        string 꽷.IDadosPagamentoCodigoBarras.꼻() { return this.Subject; }
        string 꽷.IDadosPagamentoCodigoBarras.꼨() { return this.DocumentNumber; }
        long 꽷.IDadosPagamentoCodigoBarras.꽒() { return this.DocumentType; }
        string 꽷.IDadosPagamentoCodigoBarras.꾈() { return this.Name; }
        long 꽷.IDadosPagamentoCodigoBarras.꽷() { return this.Type; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class BankAccountDetails : 꽷.BankAccountDetailsBase
    {
        private string bank;
        private string branch;
        private string account;
        private long accountType;

        [JsonProperty("bank", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Bank
        {
            get { return this.bank; }
            set { this.bank = value; }
        }

        [JsonProperty("branch", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Branch
        {
            get { return this.branch; }
            set { this.branch = value; }
        }

        [JsonProperty("account", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Account
        {
            get { return this.account; }
            set { this.account = value; }
        }

        /// <summary>
        /// Zero is serialized here, unlike most fields, so an unset account type is sent as 0.
        /// </summary>
        [JsonProperty("accountType", NullValueHandling = NullValueHandling.Ignore)]
        public long AccountType
        {
            get { return this.accountType; }
            set { this.accountType = value; }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class PaymentPayer : 꽷.PaymentPayerBase
    {
        private PaymentPayerType type;
        private 꽷.BankAccountDetailsBase details;

        /// <summary>
        /// A payer type equal to the enum default is omitted from the JSON.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public PaymentPayerType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        [JsonProperty("details", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public 꽷.BankAccountDetailsBase Details
        {
            get { return this.details; }
            set { this.details = value; }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
