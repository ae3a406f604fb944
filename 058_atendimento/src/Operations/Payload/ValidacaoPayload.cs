/*
 * Checks the payload of a finished Operations operation and turns its inner HTTP status into a
 * GeneralReturns value. A factory picks the validator for the action's transfer table and attaches
 * the action data; ValidateResponsePayload then deserializes the operation's data string and sends
 * it to the handler for that status. Subclasses supply one handler per listed status plus a
 * default that gets the raw string.
 */
using System;
using System.Net;
using atendimento.AtendimentoOnvio;
using atendimento.AtendimentoOnvio.Dto;
using atendimento.Enums;
using ConexoesDBODBC;
using Newtonsoft.Json;

namespace atendimento.Operations.Payload
{
    public abstract class ValidacaoPayload
    {
        protected DadosAcaoOnvio iDadosAcaoOnvio;
        protected MultiConexaoSybase iConexao { get; set; }

        public ValidacaoPayload(MultiConexaoSybase aConexao)
        {
            this.iConexao = aConexao;
        }

        protected abstract GeneralReturns ValidateOK(PayloadDto aData);
        protected abstract GeneralReturns ValidateCreated(PayloadDto aData);
        protected abstract GeneralReturns ValidateBadRequest(PayloadDto aData);
        protected abstract GeneralReturns ValidateForbidden(PayloadDto aData);
        protected abstract GeneralReturns ValidateNotFound(PayloadDto aData);
        protected abstract GeneralReturns ValidateConflict(PayloadDto aData);
        protected abstract GeneralReturns ValidadeDefault(string aData);

        /// <summary>
        /// Only EmpresaOnvio has a validator; any other table throws NotSupportedException, which
        /// reaches the polling request's status handling uncaught.
        /// </summary>
        public static ValidacaoPayload CreateInstance(DadosAcaoOnvio aDadosAcaoOnvio, MultiConexaoSybase aConexao)
        {
            ValidacaoPayload loValPayload;
            switch (aDadosAcaoOnvio.iDadosTabela.iTransferTables)
            {
                case TransferTables.EmpresaOnvio:
                    loValPayload = new ValidacaoPayloadClient(aConexao);
                    break;
                default:
                    throw new NotSupportedException("Validador Payload não suportado.");
            }
            // Set after construction because the constructor takes only the connection.
            loValPayload.iDadosAcaoOnvio = aDadosAcaoOnvio;
            return loValPayload;
        }

        public GeneralReturns ValidateResponsePayload(OperationDto aOperation)
        {
            GeneralReturns loReturn;
            // The operation's data field holds the payload as a JSON string, so it is deserialized
            // again here to reach the status returned by the inner request.
            PayloadDto loPayload = JsonConvert.DeserializeObject<PayloadDto>(aOperation.data);
            switch (loPayload.status)
            {
                case HttpStatusCode.OK:
                    loReturn = ValidateOK(loPayload);
                    break;
                case HttpStatusCode.Created:
                    loReturn = ValidateCreated(loPayload);
                    break;
                case HttpStatusCode.BadRequest:
                    loReturn = ValidateBadRequest(loPayload);
                    break;
                case HttpStatusCode.Forbidden:
                    loReturn = ValidateForbidden(loPayload);
                    break;
                case HttpStatusCode.NotFound:
                    loReturn = ValidateNotFound(loPayload);
                    break;
                case HttpStatusCode.Conflict:
                    loReturn = ValidateConflict(loPayload);
                    break;
                default:
                    // Statuses without their own handler, 202 for example, get the raw data string
                    // instead of the parsed payload.
                    loReturn = ValidadeDefault(aOperation.data);
                    break;
            }

            return loReturn;
        }

    }
}
