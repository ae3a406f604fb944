/*
 * Asks the API about records sent asynchronously, on top of ControleRequisicaoOnvio.
 * consultaRegistro looks a record up by its key parameters on the table's configured endpoint. It
 * stores the first returned id in iGuidOnvio and rewrites iDadosAcaoOnvio.isEndPoint to point at
 * that record. consultaRegistroAssincrono, and getEndpointDadosTabela for methods other than POST,
 * read that same field, so whatever last wrote isEndPoint decides which URL they use.
 * consultaRegistroAssincrono maps the returned batch status to a GeneralReturns and marks the
 * execution group WithError only when the outcome is Error.
 */
using System;
using atendimento;
using Newtonsoft.Json;
using atendimento.Enums;
using System.Collections.Generic;

namespace atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono
{
    /// <summary>
    /// Classe que controla as requisições do tipo Assíncrona com o Onvio.
    /// </summary>
    public class ControleRequisicaoOnvioAssincrono : ControleRequisicaoOnvio
    {
        /// <summary>
        /// Método responsável por executar a requisição de consulta de processamento de alguma requisição assíncrona.
        /// </summary>
        /// <returns>Enum GeneralReturns</returns>
        public GeneralReturns consultaRegistroAssincrono()
        {
            GeneralReturns returnValue;
            Retorno retorno;
            RequisicaoRESTFulResposta requisicaoRESTFulResposta;
            DadosRequisicao requisicao = new DadosRequisicao();

            // The status query goes to the record-specific endpoint held on the action, not to the
            // table's configured endpoint.
            requisicao.isEndPoint = this.iDadosAcaoOnvio.isEndPoint;
            requisicao.iMethod = RequisicaoRESTFul.EMethod.GET;
            requisicao.iMediaType = "application/json";
            
            // On success the HTTP response travels in objetoAdicional as a
            // RequisicaoRESTFulResposta; on failure codigoAdicional carries the code mapped
            // further down.
            retorno = this.realizarRequisicao(requisicao);
            if (retorno.sucesso)   
            {
                requisicaoRESTFulResposta = (RequisicaoRESTFulResposta)retorno.objetoAdicional;

                retorno = this.getRetornoAssincrono(requisicaoRESTFulResposta.Conteudo, requisicao.iMediaType);
                if (retorno.sucesso)
                {
                    // The parsed DTO is kept on the action, so callers can read its status and
                    // errors after this method returns.
                    this.iDadosAcaoOnvio.dtoRetornoConsultaAssincrona = (SimpleDtoConsultaAssincrona)retorno.objetoAdicional;

                    switch (this.iDadosAcaoOnvio.dtoRetornoConsultaAssincrona.status)
                    {
                        case CostItemBatchResultStatus.SUCCESS:
                            returnValue = GeneralReturns.Success;
                            this.gravarLogRequisicao(requisicao, requisicaoRESTFulResposta, "Consulta assíncrona realizada com sucesso. Registro processado com sucesso");
                            break;
                        // PENDING and IN_PROGRESS share one outcome, AbortRequestDontVerifyRetry,
                        // logged as still processing; since it is not Error, the group status is
                        // left as it is.
                        case CostItemBatchResultStatus.PENDING:
                        case CostItemBatchResultStatus.IN_PROGRESS:
                            returnValue = GeneralReturns.AbortRequestDontVerifyRetry;
                            this.gravarLogRequisicao(requisicao, requisicaoRESTFulResposta, "Consulta assíncrona realizada com sucesso. Registro ainda em processamento");
                            break;
                        case CostItemBatchResultStatus.ERROR:
                            this.gravarLogRequisicao(requisicao, requisicaoRESTFulResposta, "Consulta assíncrona retornada com erro");
                            // Only the first entry's description becomes the action's error
                            // message.
                            iDadosAcao.isErro = this.iDadosAcaoOnvio.dtoRetornoConsultaAssincrona.errors[0].description;
                            returnValue = GeneralReturns.Error;
                            break;
                        // Any status value not listed above yields AbortRequest, not Error, so it
                        // also leaves the group status alone.
                        default:
                            returnValue = GeneralReturns.AbortRequest;
                            this.gravarLogRequisicao(requisicao, requisicaoRESTFulResposta, "Consulta assíncrona realizada com sucesso. Retorno não esperado");
                            break;
                    }
                }
                else
                {
                    // A body that cannot be parsed becomes an Error whose message holds the
                    // exception text and the raw body built in getRetornoAssincrono.
                    iDadosAcao.isErro = retorno.mensagem;
                    returnValue = GeneralReturns.Error;
                }
            }
            else
            {
                // A failed request is mapped from the code in codigoAdicional, with Error passed
                // as the fallback value.
                returnValue = UtilGeneralReturns.TryParse(retorno.codigoAdicional, GeneralReturns.Error);
            }

            // Only an Error outcome moves the execution group to WithError; aborts and pending
            // results do not.
            if (returnValue == GeneralReturns.Error)
                this.iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);

            return returnValue;
        }

        /// <summary>
        /// Wraps deserialization of the status body so that any exception becomes a failed Retorno
        /// instead of propagating. The failure message joins the exception text, a marker and the
        /// raw body, and is also logged with the argument 1. The only caller passes
        /// "application/json", overriding the XML default.
        /// </summary>
        private Retorno getRetornoAssincrono(string asRetorno, string aMediaType = "application/xml")
        {
            Retorno retorno;
            try
            {
                retorno = new Retorno();
                retorno.objetoAdicional = this.deserializeRetorno<SimpleDtoConsultaAssincrona>(asRetorno, aMediaType, false);
                retorno.sucesso = true;
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, ex.Message + " \r\n getRetorno \r\n" + asRetorno);
                this.iGravaLog.gravarLog(retorno.mensagem, 1);
            }

            return retorno;
        }

        /// <summary>
        /// Método responsável por acessar o endpoint da tabela
        /// </summary>
        /// <param name="method">tipo de método usado</param>
        /// <returns>string com endpoint</returns>
        public override string getEndpointDadosTabela(RequisicaoRESTFul.EMethod method)
        {
            string vsReturn;
            // POST targets the table's configured endpoint with the {endpointversion} placeholder
            // filled in, and every other method targets the record-specific endpoint on the
            // action. For example, "v{endpointversion}/items" with iiVersaoXML 3 becomes
            // "v3/items".
            if (method == RequisicaoRESTFul.EMethod.POST) //Como estava chumbado antes, mantem se for POST
                vsReturn = this.iDadosAcaoOnvio.iDadosTabela.isEndPoint.Replace("{endpointversion}", this.iDadosAcaoOnvio.iDadosTabela.iiVersaoXML.ToString());
            else
                vsReturn = this.iDadosAcaoOnvio.isEndPoint;  
            return vsReturn;
        }

        /// <summary>
        /// Performs the same placeholder substitution as the POST branch above; consultaRegistro
        /// uses it both for the lookup URL and as the base of the record URL.
        /// </summary>
        public string getEndpointConfiguradoTabela()
        {
            return this.iDadosAcaoOnvio.iDadosTabela.isEndPoint.Replace("{endpointversion}", this.iDadosAcaoOnvio.iDadosTabela.iiVersaoXML.ToString());
        }

        /// <summary>
        /// Método responsável por consultar um registro na API e buscar o Guid do mesmo.
        /// </summary>
        /// <param name="lsParametros">Parâmetros para consulta</param>
        /// <returns>Enum GeneralReturns</returns>
        public GeneralReturns consultaRegistro(string lsParametros)
        {
            GeneralReturns vr_return;
            Retorno retorno;
            RequisicaoRESTFulResposta requisicaoRESTFulResposta;
            DadosRequisicao requisicao = new DadosRequisicao();

            requisicao.isEndPoint = getEndpointConfiguradoTabela();
            // The key parameters built by the caller, in the form "name=value&name=value", are
            // sent with a GET request.
            requisicao.isParametros = lsParametros;
            requisicao.iMediaType = "application/json"; 
            requisicao.iMethod = RequisicaoRESTFul.EMethod.GET;


            retorno = this.realizarRequisicao(requisicao);
            
            if (retorno.sucesso)
            {
                requisicaoRESTFulResposta = (RequisicaoRESTFulResposta)retorno.objetoAdicional;

                try
                {
                    // The body is expected to be a JSON array of objects carrying an Id; any other
                    // shape throws and is handled by the catch below.
                    List<SimpleDtoWithId> vaIdsRetorno = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SimpleDtoWithId>>(requisicaoRESTFulResposta.Conteudo);
                    // Only the first element is used, and any further matches are ignored. An
                    // empty array is an Error with a fixed "not found" message.
                    if (vaIdsRetorno.Count > 0)
                    {
                        vr_return = GeneralReturns.Success;
                        // new Guid throws FormatException when the id is not in Guid format; the
                        // catch below turns that into Error.
                        this.iDadosAcaoOnvio.iGuidOnvio = new Guid(vaIdsRetorno[0].Id);
                        // For example, a configured endpoint "v3/items" and id "abc" give
                        // "v3/items/abc", which later status queries and non-POST requests use.
                        this.iDadosAcaoOnvio.isEndPoint = getEndpointConfiguradoTabela() + "/" + vaIdsRetorno[0].Id;
                    } 
                    else
                    {
                        vr_return = GeneralReturns.Error;
                        this.iDadosAcaoOnvio.isErro = "Objeto não encontrado para consulta.";
                    }
                }
                catch(Exception e)
                {
                    // Parse failures are only logged together with the raw body; isErro is not set
                    // on this path.
                    iGravaLog.gravarLog("Erro ao realizar transformação do retorno da consulta de registro: " + e.Message + ". Conteúdo: " + requisicaoRESTFulResposta.Conteudo);
                    vr_return = GeneralReturns.Error;
                }
            }
            else
            {
                // Transport failures are mapped from codigoAdicional with Error as the fallback.
                vr_return = UtilGeneralReturns.TryParse(retorno.codigoAdicional, GeneralReturns.Error);
            }
            return vr_return;
        }

    }
}
