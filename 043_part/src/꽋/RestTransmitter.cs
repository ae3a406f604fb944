/*
 * Sends a stored REST request after fetching an access token and turns the HTTP reply into an
 * operation result. POST and PUT go through Send. PATCH goes through a request builder with an
 * extra header. GET and any other method return the initial failed result. Every sent request ends
 * in HandleResponse, which treats 200, 201, 202 and 204 as success. On 401 it resends once. On 503
 * it resends up to MaxRetries times, pausing between tries. These resends always go back through
 * Send. The retry counter and the resend flag live on the instance, so they are shared across
 * calls on the same object.
 */
using atendimento.Transmissao.Banking.Request;
using System;
using System.Net;
using gv = a.gv;

namespace 꽋
{
    /// <summary>
    /// REST
    /// </summary>
    public class RestTransmitter : 꽷.RequisicaoOnvioServico
    {
        private const int RetryDelayMilliseconds = 2000;
        private const int MaxRetries = 3;
        /// <summary>
        /// Must be set before Transmit. If it is null, reading Method throws, and Transmit's catch
        /// turns that into a failed result carrying the exception message.
        /// </summary>
        private 꽷.RestRequest _request;
        /// <summary>
        /// Read only in the 401 branch; if its stop check reports true, no resend is tried and the
        /// result gets code -2.
        /// </summary>
        private 꽀.ControleDestino _settings;
        /// <summary>
        /// Counts consecutive 503 resends. CanRetry increments it, and it is zeroed either when
        /// retries run out or when HandleResponse finishes with any code other than -3.
        /// </summary>
        private int _retryCount;
        /// <summary>
        /// Set while the single unauthorized resend is in progress.
        /// </summary>
        private bool _unauthorizedResent;
        private Guid _requestId;

        public 꽷.RestRequest Request
        {
            get
            {
                return this._request;
            }
            set
            {
                this._request = value;
            }
        }

        public 꽀.ControleDestino Settings
        {
            get
            {
                return this._settings;
            }
            set
            {
                this._settings = value;
            }
        }

        public int RetryCount
        {
            get
            {
                return this._retryCount;
            }
            private set
            {
                this._retryCount = value;
            }
        }

        public Guid RequestId
        {
            get
            {
                return this._requestId;
            }
            set
            {
                this._requestId = value;
            }
        }

        /// <summary>
        /// Casts an inherited value through object, and the result is what GetToken hands to the
        /// token call.
        /// </summary>
        public 꽷.DadosAcaoOnvioServico Certification
        {
            get
            {
                return (꽷.DadosAcaoOnvioServico)(object)this.꽿꾆;
            }
        }

        /// <summary>
        /// Executa a transmissão da requisição 
        /// </summary>
        /// <returns>Se a transmissão ocorreu com sucesso</returns>
        public 꽀.ResultadoOperacao Transmit()
        {
            try
            {
                // Starts unsuccessful, so GET and any method without a case return this failure
                // untouched.
                꽀.ResultadoOperacao oResult = new 꽀.ResultadoOperacao(false);
                switch (this.Request.Method)
                {
                    case atendimento.Transmissao.Banking.Request.Method.POST:
                    case atendimento.Transmissao.Banking.Request.Method.PUT:
                        oResult = this.SendPost();
                        break;
                    case atendimento.Transmissao.Banking.Request.Method.PATCH:
                        oResult = this.SendPatch();
                        break;
                    case atendimento.Transmissao.Banking.Request.Method.GET:
                        break;
                }
                return oResult;
            }
            catch (Exception ex)
            {
                // Any exception thrown while sending becomes a failed result that carries only the
                // exception message.
                꽀.ResultadoOperacao oResult = new 꽀.ResultadoOperacao();
                oResult.DefinirSucesso(false);
                oResult.DefinirMensagem(ex.Message);
                return oResult;
            }
        }

        /// <summary>
        /// Gets a token and builds headers from the returned account. It adds one formatted header
        /// built from the account, configures and runs the builder, then hands the reply to
        /// HandleResponse.
        /// </summary>
        private 꽀.ResultadoOperacao SendPatch()
        {
            꽀.ResultadoOperacao oResult;

            WebHeaderCollection oWebHeaderCollection = new WebHeaderCollection();

            oResult = this.GetToken();
            if (oResult.Sucesso())
            {
                꽷.ContaIntegracao oRestCertification = (꽷.ContaIntegracao)oResult.Dados();
                oWebHeaderCollection = this.꽀(oRestCertification);
                oWebHeaderCollection.Add(gv.꽗꽖(), string.Format(gv.꽖꼘(), gv.꽖꼣(), oRestCertification.꾈()));

                꽷.ConstrutorRequisicaoRest oRestFactory = new 꽷.ConstrutorRequisicaoRest(oRestCertification);
                oRestFactory.꾈(gv.꽋꽽());
                oRestFactory.꽒(gv.꽴꾓());
                oRestFactory.꽷(global::꽫.꽫꽈.꽀());
                oRestFactory.꼻(global::꽫.GarveLiaApi.UrlGarveLia);
                oRestFactory.꽀(this.Request.Uri);
                oRestFactory.꽫(this.Request.Body);
                oRestFactory.꽀(this.Request.Method);
                oRestFactory.꼨(gv.꽋꽽());
                oRestFactory.꽀(oWebHeaderCollection);

                oResult = oRestFactory.꾐();

                return this.HandleResponse(oResult, oRestCertification);
            }

            // A token failure returns a fresh failed result, so the token call's own message and
            // data are dropped here, unlike in Send.
            return new 꽀.ResultadoOperacao(false);
        }

        private 꽀.ResultadoOperacao SendPost()
        {
            return this.Send(this.Request.Uri, this.Request.Body, this.Request.Method);
        }

        /// <summary>
        /// Unlike SendPatch, a failed token result is returned as is. The Method value is cast to
        /// EMethod by its underlying number, so both enums must keep matching values.
        /// </summary>
        private 꽀.ResultadoOperacao Send(string uri, string body, Method method = Method.POST)
        {
            꽀.ResultadoOperacao oTokenReturnBase = this.GetToken();

            if (oTokenReturnBase.Sucesso())
            {
                꽷.ContaIntegracao oRestCertification = (꽷.ContaIntegracao)oTokenReturnBase.Dados();

                oTokenReturnBase = this.꽀(global::꽫.GarveLiaApi.UrlGarveLia, (꽀.RequisicaoRestServico.EMethod)method, oRestCertification, uri, body, gv.꽵(), gv.꽋꽽());
                oTokenReturnBase = this.HandleResponse(oTokenReturnBase, oRestCertification);
            }
            return oTokenReturnBase;
        }

        private 꽀.ResultadoOperacao GetToken()
        {
            return this.꽫(this.Certification);
        }

        private bool CanRetry()
        {
            // With MaxRetries 3, counts 0, 1 and 2 each allow a resend after a 2000 ms sleep. At
            // count 3 the counter resets to 0 and false is returned, giving at most three resends
            // after the first 503.
            bool oResult = this.RetryCount < MaxRetries;
            if (oResult)
            {
                int oCount = this.RetryCount;
                this.RetryCount = oCount + 1;
                // Blocks the calling thread for the full delay before each resend.
                System.Threading.Thread.Sleep(RetryDelayMilliseconds);
                return oResult;
            }
            this.RetryCount = 0;
            return oResult;
        }

        private 꽀.ResultadoOperacao HandleResponse(꽀.ResultadoOperacao oResult, 꽷.ContaIntegracao oRestCertification)
        {
            if (oResult.Sucesso())
            {
                꽀.RespostaRestServico oResponseResult = (꽀.RespostaRestServico)oResult.Dados();
                this.꽀(this.꽫(oResponseResult));
                switch (oResponseResult.GetStatusCode())
                {
                    case HttpStatusCode.OK:
                    case HttpStatusCode.Created:
                    case HttpStatusCode.Accepted:
                    case HttpStatusCode.NoContent:
                        oResult.DefinirSucesso(true);
                        break;
                    case HttpStatusCode.Unauthorized:
                        oRestCertification.꽿();
                        ((꽫.ClienteRestIntegracaoBase)this).꽀(true);
                        // The resend re-enters HandleResponse; a second 401 during it gets -2.
                        if (!this._unauthorizedResent && !this.Settings.Parado() && base.꼻(oRestCertification.꼨()))
                        {
                            // Set before the resend so that a nested 401 falls into the -2 branch
                            // instead of recursing again.
                            this._unauthorizedResent = true;
                            try
                            {
                                oResult = this.Send(this.Request.Uri, this.Request.Body, this.Request.Method);
                            }
                            finally
                            {
                                // Cleared in finally so the next transmission can still get its
                                // one resend, even if Send throws.
                                this._unauthorizedResent = false;
                            }
                        }
                        else
                        {
                            // Code -2 marks a 401 that could not or may not be resent.
                            oResult.DefinirCodigo(-2L);
                        }
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                        if (this.CanRetry())
                        {
                            oResult = this.Send(this.Request.Uri, this.Request.Body, this.Request.Method);
                        }
                        else
                        {
                            // Code -3 marks retries exhausted on 503; this is also the point where
                            // the response content is logged.
                            oResult.DefinirCodigo(-3L);
                            base.꼲().GravarLog(gv.꽲꽷() + oResponseResult.GetConteudo(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                        }
                        break;
                    default:
                        oResult.DefinirSucesso(false);
                        break;
                }
                // Skipped for -3 because CanRetry has already zeroed the counter. Any other
                // outcome, including success after a retry, resets it for the next call.
                if (oResult.Codigo() != -3L)
                {
                    this.RetryCount = 0;
                }
            }
            return oResult;
        }
    }
}
