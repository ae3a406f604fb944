using System;
using atendimento.Enums;

namespace Transfer
{
    /// <summary>
    /// A queued row a processor works on (OnvioPublicationProcessor, TransferProcessorBase), written
    /// from them: the service's Onvio action 꽷.DadosAcaoOnvioServico (table, clause, code, action, company, attempts,
    /// status, error), with the definition of its table, its user, the message the server answered
    /// and the key of its queue's settings.
    /// </summary>
    public class QueueRecord : 꽷.DadosAcaoOnvioServico
    {
        private TransferDefinition definition;
        private long userCode;
        private string responseMessage = string.Empty;

        public TransferDefinition Table()
        {
            return this.definition;
        }

        public void SetTable(TransferDefinition value)
        {
            this.definition = value;
            this.AsAction().DefinirTabela(value == null ? null : value.Table());
        }

        public long QueueId()
        {
            return this.AsAction().CodigoAcao();
        }

        public void SetQueueId(long value)
        {
            this.AsAction().DefinirCodigoAcao(value);
        }

        public ActionType Action()
        {
            return this.AsAction().TipoAcao();
        }

        public void SetAction(ActionType value)
        {
            this.AsAction().DefinirTipoAcao(value);
        }

        /// <summary>The clause that identifies the record.</summary>
        public string Key()
        {
            return this.AsAction().Clausula();
        }

        public void SetKey(string value)
        {
            this.AsAction().DefinirClausula(value);
        }

        public long CompanyCode()
        {
            return this.AsAction().CodigoEmpresa();
        }

        public void SetCompanyCode(long value)
        {
            this.AsAction().DefinirCodigoEmpresa(value);
        }

        public long UserCode()
        {
            return this.userCode;
        }

        public void SetUserCode(long value)
        {
            this.userCode = value;
        }

        public long Attempts()
        {
            return this.AsAction().Tentativas();
        }

        public void SetAttempts(long value)
        {
            this.AsAction().DefinirTentativas(value);
        }

        public ActionStatus Status()
        {
            return this.AsAction().Status();
        }

        public void SetStatus(ActionStatus value)
        {
            this.AsAction().DefinirStatus(value);
        }

        public string ErrorMessage()
        {
            return this.AsAction().Erro();
        }

        public void SetErrorMessage(string value)
        {
            this.AsAction().DefinirErro(value);
        }

        /// <summary>The record as the service's action (its members, not those its Onvio form hides).</summary>
        private global::꽀.DadosAcaoServico AsAction()
        {
            return this;
        }

        public string ResponseMessage()
        {
            return this.responseMessage;
        }

        public void SetResponseMessage(string value)
        {
            this.responseMessage = value;
        }

        /// <summary>The key the settings of the record's queue are kept under: its table's code.</summary>
        public string QueueKey()
        {
            return this.definition == null ? string.Empty : ((int)this.definition.TableId()).ToString();
        }

        /// <summary>Writes a message to the log of the record's table.</summary>
        public void Log(string message)
        {
            if (this.definition != null)
            {
                this.definition.Log(message);
            }
        }
    }
}
