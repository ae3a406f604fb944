/*
 * Narrows the asynchronous action processing for cost actions: sending and deleting act only for
 * the AtendimentoOnvio destination and return Error for any other.
 */
using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;
using atendimento.Enums;
using atendimento.Solbenor;
using ConexoesDBODBC;

namespace atendimento.AtendimentoOnvio.Custos
{
    public class ProcessarAcaoCustos : ProcessarAcaoOnvioAssincrono
    {
        protected override GeneralReturns processaEnvio(Enums.DestinationType ai_tipo_destino)
        {
            GeneralReturns liresultado = GeneralReturns.Error;

            if (ai_tipo_destino == Enums.DestinationType.AtendimentoOnvio)
            {
                liresultado = processaEnvioOnvio();
            }

            return liresultado;
        }

        protected override GeneralReturns processaExclusao(Enums.DestinationType ai_tipo_destino)
        {
            GeneralReturns liresultado = GeneralReturns.Error;

            if (ai_tipo_destino == Enums.DestinationType.AtendimentoOnvio)
            {
                // Without a stored endpoint there is no remote record to delete, so RecordNotFound
                // is returned without a request.
                if (!string.IsNullOrEmpty(this.iDadosAcaoOnvio.isEndPoint))
                {
                    var loDadosRequisicao = new ControleRequisicaoOnvio.DadosRequisicao();
                    loDadosRequisicao.isEndPoint = iDadosAcaoOnvio.isEndPoint;
                    loDadosRequisicao.iMethod = RequisicaoRESTFul.EMethod.DELETE;
                    loDadosRequisicao.iMediaType = "application/json";
                    // The request's codigoAdicional is read as a GeneralReturns value, defaulting
                    // to Error when it does not parse.
                    liresultado = UtilGeneralReturns.TryParse(iControleRequisicaoOnvio.realizarRequisicao(loDadosRequisicao).codigoAdicional, GeneralReturns.Error);
                }
                else
                {
                    liresultado = GeneralReturns.RecordNotFound;
                }
            }


            return liresultado;
        }
    }
}
