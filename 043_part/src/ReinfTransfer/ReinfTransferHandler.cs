/*
 * Routes a Reinf transfer action to sending or querying and gives each service the processor's
 * connection, message and logger. ReinfTransferHandler.Process initializes and passes its
 * connection and control to the processor. When the control is not stopped, it picks by the
 * action's table: EfdReinfEnvioInformativo goes to Send and EfdReinfConsultaRetorno goes to Query.
 * ReinfTransmitter creates a new service on each call and turns any exception from it into a
 * logged Error.
 */
using Common;
using Constants;
using Messaging;
using ReinfData;
using ReinfServices;
using atendimento.Enums;
using System;
using TransferControl = 꽀.ControleDestino;

namespace ReinfTransfer
{
    public class ReinfTransmitter : MessageProcessor
    {
        private TransferControl control;

        public TransferControl Control
        {
            protected get
            {
                return control;
            }
            set
            {
                control = value;
            }
        }

        protected ReinfTransmission Transmission;

        protected ReinfSettings Settings;

        /// <summary>
        /// The send service is given connection, message and logger but no Control; only the query
        /// service receives one.
        /// </summary>
        public atendimento.Enums.GeneralReturns Send()
        {
            try
            {
                ReinfSendService sendService = new ReinfSendService();
                sendService.Connection = this.Connection;
                sendService.CurrentMessage = this.CurrentMessage;
                sendService.Logger = this.Logger;

                return sendService.Execute();
            }
            catch (Exception ex)
            {
                this.Logger.GravarLog(StringTable.SendFailure() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                return atendimento.Enums.GeneralReturns.Error;
            }
        }

        public atendimento.Enums.GeneralReturns Query()
        {
            try
            {
                ReinfQueryService queryService = new ReinfQueryService();
                queryService.Connection = this.Connection;
                queryService.CurrentMessage = this.CurrentMessage;
                queryService.Logger = this.Logger;
                queryService.Control = this.Control;

                return queryService.Execute();
            }
            catch (Exception ex)
            {
                this.Logger.GravarLog(StringTable.QueryFailure() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                return atendimento.Enums.GeneralReturns.Error;
            }
        }
    }

    public class ReinfTransferHandler : TransferHandlerBase
    {
        private ReinfTransmitter Transmitter
        {
            get
            {
                // This cast throws when Processor is not a ReinfTransmitter, whereas Process sets
                // Control only when its as-cast succeeds.
                return (ReinfTransmitter)Processor;
            }
        }

        public override GeneralReturns Process(DestinationType destination)
        {
            GeneralReturns result = GeneralReturns.Error;
            Initialize();
            // Connection is copied to the processor first, since Send and Query pass it on to each
            // new service.
            Processor.Connection = Connection;
            ReinfTransmitter transmitter = Processor as ReinfTransmitter;
            if (transmitter != null)
            {
                transmitter.Control = Control;
            }
            // A stopped control returns RetryRequest without looking at the action; a table other
            // than the two handled keeps Error.
            if (!Control.Parado())
            {
                switch (Acao.Tabela().Tabela())
                {
                    case TransferTables.EfdReinfEnvioInformativo:
                        result = SendEvents();
                        break;
                    case TransferTables.EfdReinfConsultaRetorno:
                        result = QueryEvents();
                        break;
                }
            }
            else
            {
                result = GeneralReturns.RetryRequest;
            }
            return result;
        }

        private GeneralReturns SendEvents()
        {
            return Transmitter.Send();
        }

        private GeneralReturns QueryEvents()
        {
            return Transmitter.Query();
        }
    }
}
