using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using atendimento.AtendimentoOnvio.Base;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// Base of the URL-short services (the window's ControleRequisicaoOnvio): the service client
    /// 꽷.RequisicaoOnvioServico an integration worker sends its actions through, under the names these callers use.
    /// It sends a request with the robot's token (꽫.ClienteRestIntegracaoBase's request), logs it, and turns a refused
    /// answer into a GeneralReturns code (Treatment); the post is the client's message (꽷.DadosAcaoOnvioServico).
    /// </summary>
    public abstract class AbstractURLShort : 꽷.RequisicaoOnvioServico
    {
        /// <summary>One request: its address, method, content type, parameters and body.</summary>
        public class Request
        {
            private string url;
            private HttpService.EMethod method = HttpService.EMethod.GET;
            private string contentType;
            private string parameters = string.Empty;
            private string body = string.Empty;

            public void SetUrl(string pUrl)
            {
                this.url = pUrl;
            }

            public string Url()
            {
                return this.url;
            }

            public void SetMethod(HttpService.EMethod pMethod)
            {
                this.method = pMethod;
            }

            public HttpService.EMethod Method()
            {
                return this.method;
            }

            public void SetContentType(string pContentType)
            {
                this.contentType = pContentType;
            }

            public string ContentType()
            {
                return this.contentType;
            }

            public void SetParameters(string pParameters)
            {
                this.parameters = pParameters;
            }

            public string Parameters()
            {
                return this.parameters;
            }

            public void SetBody(string pBody)
            {
                this.body = pBody;
            }

            public string Body()
            {
                return this.body;
            }
        }

        public MultiConexaoSybase SybaseConnection()
        {
            return this.꽰();
        }

        public 꽀.LogGrupo Logger()
        {
            return this.꼲();
        }

        /// <summary>The state of the worker's execution group (꽫.ClienteRestIntegracaoBase's group events).</summary>
        public 꽀.StatusGruposServico ExecutionGroup()
        {
            return this.꾅();
        }

        public AbstractPost PostInClearDatabase()
        {
            return this.꽿꾆 as AbstractPost;
        }

        /// <summary>The next request goes without the wait the server asked for.</summary>
        public void SetTryWithoutDelay(bool pTryWithoutDelay)
        {
            if (pTryWithoutDelay)
            {
                this.꽀(0);
            }
        }

        /// <summary>The address a request of the post goes to: by default the post's webhook.</summary>
        public virtual string GetBodyRequest(HttpService.EMethod pMethod)
        {
            AbstractPost post = this.PostInClearDatabase();
            return post == null ? string.Empty : post.DataWebhook();
        }

        /// <summary>The address a post is sent to: by default its webhook.</summary>
        public virtual string UpdateBodyRequisicao(AbstractPost pPost)
        {
            return pPost == null ? string.Empty : pPost.DataWebhook();
        }

        /// <summary>
        /// The robot the requests go out with: the account of the session (꽫.ClienteRestIntegracaoBase's, which gets a
        /// token when it has none) and the office's session settings; unsuccessful without one.
        /// </summary>
        public WebRequestResult GetRequestData()
        {
            global::꽀.ResultadoOperacao sessao = this.꽫(this.꽿꾆);
            if (!sessao.Sucesso())
            {
                WebRequestResult semSessao = new WebRequestResult(false, StringsValue._strSessaoNaoAutenticada);
                semSessao.SetErrorCode((long)GeneralReturns.AbortRequest);
                return semSessao;
            }
            WebRequestResult wrResult = new WebRequestResult(true);
            wrResult.SetValue(ParameterWebhookRobot.Carregar(this.꽰(), (꽷.ContaIntegracao)sessao.Dados()));
            return wrResult;
        }

        /// <summary>The robot read again (the accounts too); its account is null when there is none.</summary>
        public ParameterWebhookRobot RefreshParameter()
        {
            global::꽫.ClienteRestIntegracaoBase.꼨(true);
            WebRequestResult wrResult = this.GetRequestData();
            return wrResult.Success() ? (ParameterWebhookRobot)wrResult.Value() : ParameterWebhookRobot.Carregar(this.꽰(), null);
        }

        /// <summary>The headers the robot's account adds to its requests.</summary>
        protected WebHeaderCollection SetBasicHeaders(ParameterWebhookRobot pEnv)
        {
            return this.꽀(pEnv.Webservice());
        }

        /// <summary>
        /// Sends the request with the robot's token and logs it: a 2xx answer succeeds and carries
        /// the answer (HTTPServiceResult); any other answer goes through Treatment.
        /// </summary>
        public WebRequestResult SendRequest(Request pRequest)
        {
            WebRequestResult wrResult = this.GetRequestData();
            if (!wrResult.Success())
            {
                return wrResult;
            }

            ParameterWebhookRobot env = (ParameterWebhookRobot)wrResult.Value();
            global::꽀.ResultadoOperacao execucao = this.꽀(pRequest.Url(), pRequest.Method(), env.Webservice(), string.Empty, pRequest.Body(), pRequest.Parameters() ?? string.Empty, pRequest.ContentType());
            HTTPServiceResult httpServiceResult = new HTTPServiceResult((global::꽀.RespostaRestServico)execucao.Dados());
            int codigo = (int)httpServiceResult.HttpStatusCode();
            if (codigo >= 200 && codigo < 300)
            {
                wrResult = new WebRequestResult(true);
                wrResult.SetValue(httpServiceResult);
                wrResult.SetErrorCode((long)GeneralReturns.Success);
                this.RegisterResult(pRequest, httpServiceResult, StringsValue._strRequisicaoSucesso);
            }
            else
            {
                wrResult = new WebRequestResult(false, httpServiceResult.StrOutMessage());
                wrResult.SetValue(httpServiceResult);
                this.Treatment(wrResult, httpServiceResult, env);
                this.RegisterResult(pRequest, httpServiceResult, StringsValue._strRequisicaoErro);
            }
            return wrResult;
        }

        /// <summary>
        /// A refused answer: the post keeps the answer as its error; a refused token holds the
        /// robot back (AbortRequest), an unavailable service is tried again later
        /// (AbortRequestDontVerifyRetry), and anything else is an Error that marks the group
        /// WithError (the window's verificaErroRequisicao).
        /// </summary>
        protected virtual void Treatment(WebRequestResult pWebRequestResult, HTTPServiceResult pHttpServiceResult, ParameterWebhookRobot pParameterWebhookRobot)
        {
            pWebRequestResult.SetSuccess(false);
            AbstractPost post = this.PostInClearDatabase();
            if (post != null)
            {
                ((global::꽀.DadosAcaoServico)post).DefinirErro(pHttpServiceResult.StrOutMessage());
            }

            switch (pHttpServiceResult.HttpStatusCode())
            {
                case HttpStatusCode.Unauthorized:
                    pParameterWebhookRobot.Delay();
                    pWebRequestResult.SetErrorCode((long)GeneralReturns.AbortRequest);
                    break;
                case HttpStatusCode.ServiceUnavailable:
                    pWebRequestResult.SetErrorCode((long)GeneralReturns.AbortRequestDontVerifyRetry);
                    break;
                default:
                    pWebRequestResult.SetErrorCode((long)GeneralReturns.Error);
                    this.ExecutionGroup().AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
                    break;
            }
        }

        /// <summary>Logs a request with its answer (the window's gravarLogRequisicao).</summary>
        protected void RegisterResult(Request pRequest, HTTPServiceResult pHttpServiceResult, string pMessage)
        {
            this.Logger().GravarLog(pMessage + StringsValue._strSeparadorLog + pRequest.Method() + StringsValue._strSeparadorLog + pRequest.Url()
                + StringsValue._strSeparadorLog + pRequest.Parameters() + StringsValue._strSeparadorLog + pHttpServiceResult.HttpStatusCode()
                + StringsValue._strSeparadorLog + pHttpServiceResult.StrOutMessage(), 1L, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// An answer read by its media type, XML or JSON (the window's deserializeRetorno): an XML
        /// answer without a declaration may be read as windows-1252; another media type gives the
        /// default value.
        /// </summary>
        protected T Deserialize<T>(string pContent, string pFormat, bool pXmlWindows1252)
        {
            switch (pFormat)
            {
                case RequisicaoRESTFul.MediaType.AppXml:
                    string xml = pContent;
                    if (pXmlWindows1252 && !xml.StartsWith("<?xml version"))
                    {
                        xml = "<?xml version=\"1.0\" encoding=\"windows-1252\"?>" + xml;
                    }
                    return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(Encoding.Default.GetBytes(xml)));
                case RequisicaoRESTFul.MediaType.AppJson:
                    return JsonConvert.DeserializeObject<T>(pContent);
                default:
                    return default(T);
            }
        }
    }
}
