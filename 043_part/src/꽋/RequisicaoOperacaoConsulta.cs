/*
 * Reads back the state of an earlier operation with a GET that has no body and is sent to the
 * action's OperationLocation. On a 200 response the parse hook keeps the body as a
 * ResultadoOperacaoBancaria, and the status hook decides from its status. Pending and InProgress
 * set a filter and return ProcessingNotStarted, while Completed and Failed hand the result to
 * TratadorResultadoOperacaoBancaria. Other statuses get a re-login on the first 401, repeats on
 * 503 and a rescheduled query on 500.
 */
using System;
using Newtonsoft.Json;

namespace 꽋
{
    public class RequisicaoOperacaoConsulta : 꽇.RequisicaoOperacaoRemota
    {
        /// <summary>
        /// Filled only by a successful 200 parse; the OK branch of the status hook reads it through
        /// 꽇().
        /// </summary>
        private 꼻.ResultadoOperacaoBancaria resultadoOperacao;

        protected 꼻.ResultadoOperacaoBancaria 꽇() { return this.resultadoOperacao; }

        protected void 꽀(꼻.ResultadoOperacaoBancaria value) { this.resultadoOperacao = value; }

        public RequisicaoOperacaoConsulta(bool usarSessaoCompartilhada, 꽷.DadosAcaoOnvioServico objetoParametros, ConexoesDBODBC.Sybase.MultiConexaoSybase objetoConexao, 꽀.StatusGruposServico objetoEvento, 꽀.LogGrupo objetoRequisicao, 꽀.ControleDestino objextoConversao)
            : base(usarSessaoCompartilhada, objetoParametros, objetoConexao, objetoEvento, objetoRequisicao, objextoConversao)
        {
        }

        /// <summary>
        /// The query has no body, and the empty content also keeps the outgoing log entry from
        /// being written.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns 꽀(out string dsMensagemErro)
        {
            dsMensagemErro = string.Empty;
            return atendimento.Enums.GeneralReturns.Success;
        }

        protected override bool 꽀(꽀.RespostaRestServico dsMessage)
        {
            try
            {
                // The header is read on every response, before the status is checked, and a
                // missing header gives 0. A value that int.Parse rejects throws into the catch
                // below, which fails the parse, so no status mapping happens.
                this.꼻(dsMessage.GetHeaders().ContainsKey(a.gv.꾕꾅()) ? int.Parse((string)dsMessage.GetHeaders()[a.gv.꾕꾅()]) : 0);

                if (dsMessage.GetStatusCode() == System.Net.HttpStatusCode.OK)
                {
                    this.꽀(Newtonsoft.Json.JsonConvert.DeserializeObject<꼻.ResultadoOperacaoBancaria>(dsMessage.GetConteudo()));
                }
                else
                {
                    // If the error body is not valid JSON for DadosErroOnvio, the raw text is
                    // wrapped in a new instance so it is still kept.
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
                this.꼲().GravarLog(a.gv.꾕꼲() + ex.Message + a.gv.꾕꽿() + dsMessage.GetConteudo(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The base class passes this value to the send call as the target, so each query goes to
        /// the location stored on the action.
        /// </summary>
        public override string 꽀(꽷.DadosAcaoOnvioServico approvingObject)
        {
            return approvingObject.OperationLocation();
        }

        protected override 꽀.RequisicaoRestServico.EMethod 꾈()
        {
            return global::꽀.RequisicaoRestServico.EMethod.GET;
        }

        /// <summary>
        /// A 429 counts against the circuit breaker only when controlaLimite is true; otherwise it
        /// falls to the default branch and returns AbortRequest. Any other status resets the
        /// breaker's try count when the flag is set.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns 꽀(System.Net.HttpStatusCode httpStatusCode, int serviceUnavailableRetryCount, out bool repeatRequest)
        {
            atendimento.Enums.GeneralReturns generalReturns = atendimento.Enums.GeneralReturns.Success;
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
                // The next query time is set from tempoEspera for every 200, whatever the
                // operation status. A status outside the four listed leaves the result at Success.
                case System.Net.HttpStatusCode.OK:
                    {
                        ((꽷.꽷꽅)this).꽷().DefinirDataHoraProximaConsultaOperation(new DateTime?(this.꼨(this.꽷())));

                        switch (this.꽇().꼣꽄)
                        {
                            case atendimento.Enums.OperationStatus.Pending:
                            case atendimento.Enums.OperationStatus.InProgress:
                                {
                                    ((꽷.꽷꽅)this).꽷().DefinirFiltro(a.gv.꾕꾉() + ((꽷.꽷꽅)this).꽷().CodigoUsuario().ToString() + a.gv.꾕꽄() + this.꽇().꼣꽄.ToString());
                                    generalReturns = atendimento.Enums.GeneralReturns.ProcessingNotStarted;
                                    break;
                                }
                            case atendimento.Enums.OperationStatus.Completed:
                            case atendimento.Enums.OperationStatus.Failed:
                                {
                                    generalReturns = global::꽫.TratadorResultadoOperacaoBancaria.꽀(((꽷.꽷꽅)this).꽷(), this.꽰()).꽀(this.꽇());
                                    break;
                                }
                        }
                        break;
                    }
                // A first 401 with a successful forced login returns None and repeats. If the
                // repeat is also 401, the count is 2, so InvalidLogin is returned with no further
                // attempt.
                case System.Net.HttpStatusCode.Unauthorized:
                    {
                        repeatRequest = false;
                        generalReturns = atendimento.Enums.GeneralReturns.InvalidLogin;
                        if (serviceUnavailableRetryCount == 1 && this.꼻(true))
                        {
                            generalReturns = atendimento.Enums.GeneralReturns.None;
                            repeatRequest = true;
                        }
                        break;
                    }
                // Unlike the other two request types, a 500 here also marks the action as allowed
                // to be resent.
                case System.Net.HttpStatusCode.InternalServerError:
                    {
                        ((꽷.꽷꽅)this).꽷().DefinirPermiteReenvio(true);
                        ((꽷.꽷꽅)this).꽷().DefinirDataHoraProximaConsultaOperation(new DateTime?(this.꼨(this.꽷())));
                        generalReturns = atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle;
                        break;
                    }
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    {
                        // Setting tempoEspera to 1 makes the wait reported for this response 1,
                        // replacing the header value read by the parse hook.
                        this.꼻(1);
                        generalReturns = atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle;
                        repeatRequest = serviceUnavailableRetryCount <= 꽢꽐;
                        break;
                    }
                // Only this request type maps 404 to its own result; the other two return
                // AbortRequest for it.
                case System.Net.HttpStatusCode.NotFound:
                    {
                        generalReturns = atendimento.Enums.GeneralReturns.OperationNotFound;
                        break;
                    }
                default:
                    {
                        generalReturns = atendimento.Enums.GeneralReturns.AbortRequest;
                        break;
                    }
            }

            return generalReturns;
        }
    }
}
