/*
 * Sends a request with no body, takes its method from the action and treats 204 No Content as the
 * only success. The response body and headers are ignored. Other statuses get a re-login on the
 * first 401, up to three repeats on 503 and a rescheduled query on 500.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽋
{
    public class RequisicaoOperacaoExclusao : 꽇.RequisicaoOperacaoRemota
    {
        public RequisicaoOperacaoExclusao(bool usarSessaoCompartilhada, 꽷.DadosAcaoOnvioServico objetoParametros, ConexoesDBODBC.Sybase.MultiConexaoSybase objetoConexao, 꽀.StatusGruposServico objetoEvento, 꽀.LogGrupo objetoRequisicao, 꽀.ControleDestino objextoConversao)
            : base(usarSessaoCompartilhada, objetoParametros, objetoConexao, objetoEvento, objetoRequisicao, objextoConversao)
        {
        }

        /// <summary>
        /// The empty body also means no outgoing content is logged.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns 꽀(out string dsMensagemErro)
        {
            dsMensagemErro = string.Empty;
            return atendimento.Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// Returns true without reading headers, so tempoEspera is never taken from a response
        /// here. A 500 therefore schedules with whatever value the field already holds: 0 in a
        /// fresh instance, or 1 after an earlier 503 on the same instance.
        /// </summary>
        protected override bool 꽀(꽀.RespostaRestServico dsMessage)
        {
            return true;
        }

        /// <summary>
        /// Only 204 is success. A 200, for instance, falls to the default branch and returns
        /// AbortRequest, as does a 429 when controlaLimite is false.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns 꽀(System.Net.HttpStatusCode httpStatusCode, int serviceUnavailableRetryCount, out bool repeatRequest)
        {
            atendimento.Enums.GeneralReturns generalReturns = atendimento.Enums.GeneralReturns.None;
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
                case System.Net.HttpStatusCode.NoContent:
                    generalReturns = atendimento.Enums.GeneralReturns.Success;
                    break;

                case System.Net.HttpStatusCode.BadRequest:
                    ((꽀.DadosAcaoServico)((꽷.꽷꽅)this).꽷()).DefinirErro(a.gv.꼘꽁());
                    generalReturns = atendimento.Enums.GeneralReturns.Error;
                    break;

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
                case System.Net.HttpStatusCode.InternalServerError:
                    {
                        ((꽷.꽷꽅)this).꽷().DefinirDataHoraProximaConsultaOperation(new DateTime?(this.꼨(this.꽷())));
                        generalReturns = atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle;
                        break;
                    }
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    {
                        this.꼻(1);
                        generalReturns = atendimento.Enums.GeneralReturns.CancelProcessingWaitNextCycle;
                        repeatRequest = serviceUnavailableRetryCount <= 꽢꽐;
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

        /// <summary>
        /// Read from the action on each send, as in the submit request.
        /// </summary>
        protected override 꽀.RequisicaoRestServico.EMethod 꾈()
        {
            return ((꽷.꽷꽅)this).꽷().MetodoOnvio();
        }
    }
}
