/*
 * Submits an operation: the body is built as JSON from the action's data, the HTTP method comes
 * from the action, and a 202 response counts as accepted. The parse hook keeps one response header
 * in identificador and another in tempoEspera. The 202 branch stores identificador with
 * DefinirOperationLocation and sets the next query time from tempoEspera.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽋
{
    public class RequisicaoOperacaoEnvio : 꽇.RequisicaoOperacaoRemota
    {
        /// <summary>
        /// Overwritten from the header on every parsed response and empty when the header is
        /// absent; it reaches the action only on 202.
        /// </summary>
        private string identificador;

        protected string 꽇() { return this.identificador; }
        protected void 꽫(string value) { this.identificador = value; }

        public RequisicaoOperacaoEnvio(bool usarSessaoCompartilhada, 꽷.DadosAcaoOnvioServico objetoParametros, ConexoesDBODBC.Sybase.MultiConexaoSybase objetoConexao, 꽀.StatusGruposServico objetoEvento, 꽀.LogGrupo objetoRequisicao, 꽀.ControleDestino objextoConversao)
            : base(usarSessaoCompartilhada, objetoParametros, objetoConexao, objetoEvento, objetoRequisicao, objextoConversao)
        {
        }

        /// <summary>
        /// ControleXmlOnvioServico gets its connection, action and logger before MontarJson is
        /// called. The status and error text go back to 꽀(out int), where any status other than
        /// Success ends the run before login.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns 꽀(out string dsMensagemErro)
        {
            꽷.ControleXmlOnvioServico objetoRequisicaoProcessarAguardandoResposta = new 꽷.ControleXmlOnvioServico();
            var _construtorReqT_Processar = new 꽷.MontarSelectOnvioServico(this.꽰(), this.꽿꾆);
            string jsonPostAguardandoResposta = _construtorReqT_Processar.MontarSelectColunas(false, a.gv.꼨꽘());

            ((꽀.ControleXmlServico)objetoRequisicaoProcessarAguardandoResposta).DefinirConexao(this.꽰());
            objetoRequisicaoProcessarAguardandoResposta.DefinirAcao((꽀.DadosAcaoServico)((꽷.꽷꽅)this).꽷());
            objetoRequisicaoProcessarAguardandoResposta.DefinirLogger(this.꼲());

            return objetoRequisicaoProcessarAguardandoResposta.MontarJson(jsonPostAguardandoResposta, out dsMensagemErro, true);
        }

        protected override bool 꽀(꽀.RespostaRestServico dsMessage)
        {
            try
            {
                // Both headers are read from every response. A numeric header that int.Parse
                // rejects throws into the catch below and fails the parse, so no status mapping
                // happens.
                this.꽫(dsMessage.GetHeaders().ContainsKey(a.gv.꾕꽰()) ? (string)dsMessage.GetHeaders()[a.gv.꾕꽰()] : string.Empty);
                this.꼻(dsMessage.GetHeaders().ContainsKey(a.gv.꾕꾅()) ? int.Parse((string)dsMessage.GetHeaders()[a.gv.꾕꾅()]) : 0);

                // Any non-empty body is kept as error data, even on 202; text that does not
                // deserialize is wrapped as raw text instead.
                if (!string.IsNullOrEmpty(dsMessage.GetConteudo()))
                {
                    ((꽷.꽷꽅)this).꽷().DefinirDadosErroOnvio(new 꼻.DadosErroOnvio());
                    try
                    {
                        ((꽷.꽷꽅)this).꽷().DefinirDadosErroOnvio(Newtonsoft.Json.JsonConvert.DeserializeObject<꼻.DadosErroOnvio>(dsMessage.GetConteudo()));
                    }
                    catch
                    {
                        꼻.DadosErroOnvio retornoErro = new 꼻.DadosErroOnvio();
                        retornoErro.꼘꽺 = new 꼻.DadosErroOnvio.Error();
                        retornoErro.꼘꽺.꾍꾋 = dsMessage.GetConteudo();
                        ((꽷.꽷꽅)this).꽷().DefinirDadosErroOnvio(retornoErro);
                    }
                }
            }
            catch (Exception ex)
            {
                this.꼲().GravarLog(a.gv.꾕꼲() + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts from None and has no 404 case, so a 404 returns AbortRequest. A 429 goes to the
        /// circuit breaker only when controlaLimite is true; otherwise it also returns
        /// AbortRequest.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns 꽀(System.Net.HttpStatusCode httpStatusCode, int serviceUnavailableRetryCount, out bool repeatRequest)
        {
            atendimento.Enums.GeneralReturns result = atendimento.Enums.GeneralReturns.None;
            repeatRequest = false;
            bool controlaLimite = ((꽀.DadosAcaoServico)((꽷.꽷꽅)this).꽷())?.Tabela()?.EnvioAssincrono() ?? false;

            if (httpStatusCode == (System.Net.HttpStatusCode)429 && controlaLimite)
            {
                global::꽫.GarveLiaCircuitBreaker.Trying();
                return atendimento.Enums.GeneralReturns.RateLimitExceeded;
            }
            if (controlaLimite)
            {
                global::꽫.GarveLiaCircuitBreaker.ResetTryCount();
            }

            switch (httpStatusCode)
            {
                case System.Net.HttpStatusCode.Accepted:
                    ((꽷.꽷꽅)this).꽷().DefinirOperationLocation(this.꽇());
                    ((꽷.꽷꽅)this).꽷().DefinirDataHoraProximaConsultaOperation(new DateTime?(this.꼨(this.꽷())));
                    result = atendimento.Enums.GeneralReturns.Success;
                    break;

                // The error text set here comes from a.gv, not from the response body.
                case System.Net.HttpStatusCode.BadRequest:
                    ((꽀.DadosAcaoServico)((꽷.꽷꽅)this).꽷()).DefinirErro(a.gv.꼘꽁());
                    result = atendimento.Enums.GeneralReturns.Error;
                    break;

                case System.Net.HttpStatusCode.Unauthorized:
                    repeatRequest = false;
                    result = atendimento.Enums.GeneralReturns.InvalidLogin;
                    if (serviceUnavailableRetryCount == 1 && this.꼻(true))
                    {
                        result = atendimento.Enums.GeneralReturns.None;
                        repeatRequest = true;
                    }
                    break;

                // A 500 schedules the next query but, unlike the query request, does not mark the
                // action for resend.
                case System.Net.HttpStatusCode.InternalServerError:
                    ((꽷.꽷꽅)this).꽷().DefinirDataHoraProximaConsultaOperation(new DateTime?(this.꼨(this.꽷())));
                    result = atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle;
                    break;

                case System.Net.HttpStatusCode.ServiceUnavailable:
                    // Setting tempoEspera to 1 makes the wait reported for this response 1,
                    // replacing the header value read by the parse hook.
                    this.꼻(1);
                    result = atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle;
                    repeatRequest = serviceUnavailableRetryCount <= 꽢꽐;
                    break;

                default:
                    result = atendimento.Enums.GeneralReturns.AbortRequest;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The method is read from the action on each send, so this class sends with whatever
        /// method the action carries.
        /// </summary>
        protected override 꽀.RequisicaoRestServico.EMethod 꾈()
        {
            return ((꽷.꽷꽅)this).꽷().MetodoOnvio();
        }
    }
}
