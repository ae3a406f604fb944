/*
 * Runs the routine for the current execution group when a job arrives over one of the two
 * WebSocket destinations. Execute rejects any other destination, initializes the orchestrator,
 * reads the group from ExecutionSettings.Current() and calls at most one private Process method.
 * Each of those methods builds a new processor, hands it the inherited Parameters and returns its
 * result. If an exception is thrown, the method writes it to Log and returns Success. The
 * assisted-receipt path also passes the WebSocket connection and a live cancellation check, and
 * the Iceberg financial-accounts path runs three independent steps in a fixed order.
 */
using System;
using atendimento.Enums;
using Communication;
using Contracts;
using OrchestrationCore;
using Processors;
using Properties;
using Routines;

namespace Orchestration
{
    using Messages = Properties.Messages;

    /// <summary>
    /// Orquestração das rotinas recebidas por WebSocket.
    /// </summary>
    public class WebSocketOrchestrator : OrchestrationCore.OrchestratorBase
    {
        /// <summary>
        /// The result is the chosen processor's own return value, or Error when no processor runs.
        /// </summary>
        public override GeneralReturns Execute(DestinationType destination)
        {
            // Error stays the result unless a case below assigns one, so the caller sees Error
            // both for an unsupported destination and for a group that has no processor here.
            GeneralReturns result = GeneralReturns.Error;
            // Only these two destinations are handled; any other returns Error without
            // initializing or reading the settings.
            if (destination == DestinationType.OnvioWebSocket || destination == DestinationType.IcebergWebSocket)
            {
                ((IOrchestrator)this).Initialize();
                // The group is read from the current execution settings on each call, not from the
                // destination or from Parameters.
                switch (ExecutionSettings.Current().GetExecutionGroup())
                {
                    // These six groups are accepted but run nothing here, so Execute returns Error
                    // for them, exactly as it does for a group that is missing from the switch.
                    case ExecutionGroup.DadosAdicionaisEmpresa:
                    case ExecutionGroup.IntegrationBanking:
                    case ExecutionGroup.CargaInicialBRClient:
                    case ExecutionGroup.EFDReinf:
                    case ExecutionGroup.SGDNotificacoes:
                    case ExecutionGroup.Quantum:
                        break;

                    case ExecutionGroup.OnvioBoxe:
                        result = this.ProcessBoxe();
                        break;

                    case ExecutionGroup.BaixaEncargosContaAzul:
                        result = this.ProcessContaAzulCharges();
                        break;

                    case ExecutionGroup.LancamentosContabeis:
                        result = this.ProcessAccountingEntries();
                        break;

                    case ExecutionGroup.LancamentosIceberg:
                        result = this.ProcessIcebergEntries();
                        break;

                    case ExecutionGroup.ContasFinanceirasIceberg:
                        result = this.ProcessIcebergFinancialAccounts();
                        break;

                    case ExecutionGroup.LoanInformationBanking:
                        result = this.ProcessLoanInformation();
                        break;

                    case ExecutionGroup.PayrollLoan:
                        result = this.ProcessPayrollLoan();
                        break;

                    case ExecutionGroup.PlanoContasContaAzul:
                        result = this.ProcessContaAzulChartOfAccounts();
                        break;

                    case ExecutionGroup.BrClientWebSocket:
                        result = this.ProcessBrClientWebSocket();
                        break;

                    case ExecutionGroup.DominioBeneficios:
                        result = this.ProcessBenefits();
                        break;

                    case ExecutionGroup.ApuracaoAssistidaRecebimento:
                        // This is the only case whose processor also receives the connection and a
                        // cancellation check.
                        result = this.ProcessAssistedReceipt();

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Processamento da rotina de apuração assistida de recebimentos.
        /// </summary>
        private GeneralReturns ProcessAssistedReceipt()
        {
            // The try covers both the processor and the follow-up routine, so a failure in either
            // ends up in the single catch below.
            try
            {
                AssistedReceiptProcessor processor = new AssistedReceiptProcessor();

                // Wrapping the method in a delegate lets the processor and the routine poll the
                // cancellation state while they run, rather than receiving a value fixed at call
                // time.
                Func<bool> isCancelled = new Func<bool>(this.IsCancelled);
                // A non-null Connection of any type other than WebSocketClient makes this cast
                // throw InvalidCastException, which the catch below logs before returning Success.
                GeneralReturns result = processor.Process(this.Parameters, (WebSocketClient)this.Connection, isCancelled);
                // Cancellation is checked again after the processor returns, so a cancel that
                // arrives during processing skips the follow-up routine. The method still returns
                // the processor's result, and nothing from the routine changes it.
                if (!isCancelled.Invoke())
                {
                    new AssistedReceiptRoutine().Process(this.Parameters, isCancelled);
                }

                return result;
            }
            catch (Exception ex)
            {
                // The exception is logged and Success is returned, so Execute reports Success even
                // though the processing failed.
                Log.Write(Messages.AssistedReceiptError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        private bool IsCancelled()
        {
            // The check returns false when ExecutionControl is null. Otherwise it returns true if
            // the control is stopped, or if it has a cancellation source with cancellation
            // requested. A null source leaves IsStopped as the only test. For example, a control
            // that is not stopped and has a null source returns false.
            return this.ExecutionControl != null && (this.ExecutionControl.IsStopped() || this.ExecutionControl.GetCancellationSource() != null && this.ExecutionControl.GetCancellationSource().IsCancellationRequested);
        }

        /// <summary>
        /// Processamento da rotina de Dominio Beneficios
        /// </summary>
        private GeneralReturns ProcessBenefits()
        {
            try
            {
                BenefitsProcessor processor = new BenefitsProcessor();
                // The processor's return value is passed straight back to Execute.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                // As in the other single-processor methods, a thrown exception is logged with its
                // message and Success is returned.
                Log.Write(Messages.BenefitsError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de BrClient WebSocket
        /// </summary>
        private GeneralReturns ProcessBrClientWebSocket()
        {
            try
            {
                BrClientWebSocketProcessor processor = new BrClientWebSocketProcessor();
                // Only Parameters is passed; the connection is not used here.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.BrClientWebSocketError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de arquivo de pagamentos de empréstimo consignado.
        /// </summary>
        private GeneralReturns ProcessPayrollLoan()
        {
            try
            {
                PayrollLoanProcessor processor = new PayrollLoanProcessor();
                // The return value reaches the caller unchanged; only an exception is replaced by
                // Success.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.PayrollLoanError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de arquivo do Boxe.
        /// </summary>
        private GeneralReturns ProcessBoxe()
        {
            try
            {
                BoxeFileProcessor processor = new BoxeFileProcessor();
                // A new processor is created on each call, so no state is kept between executions.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.BoxeError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de baixa de encargos Conta Azul.
        /// </summary>
        private GeneralReturns ProcessContaAzulCharges()
        {
            try
            {
                ContaAzulChargesProcessor processor = new ContaAzulChargesProcessor();
                // The caller receives whatever result the processor returns, including non-Success
                // values.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.ContaAzulChargesError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de recepção de lançamentos do Iceberg.
        /// </summary>
        private GeneralReturns ProcessIcebergEntries()
        {
            try
            {
                IcebergEntriesProcessor processor = new IcebergEntriesProcessor();
                // Any exception from construction or processing is caught below.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.IcebergEntriesError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de recepção de lançamentos de contas financeiras do Iceberg.
        /// </summary>
        private GeneralReturns ProcessIcebergFinancialAccounts()
        {
            try
            {
                // Each of the three steps has its own try, so a failure in one is logged and the
                // following steps still run.
                try
                {
                    IcebergFinancialAccountsProcessor accountsProcessor = new IcebergFinancialAccountsProcessor(null);
                    GeneralReturns accountsResult = accountsProcessor.Receive(this.Parameters);
                    // A non-Success result is only logged, with the value formatted into the
                    // message; it does not stop the later steps or change the method's result.
                    if (accountsResult != GeneralReturns.Success)
                    {
                        Log.Write(string.Format(Messages.IcebergFinancialAccountsReturn(), accountsResult), 1L, 0L, SolutionCodes.None);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Messages.IcebergFinancialAccountsError() + ex.Message, 1L, 0L, SolutionCodes.None);
                }

                // Entries are received only after the accounts step has finished, whether that
                // step succeeded or failed.
                try
                {
                    IcebergAccountEntriesReceiver entriesReceiver = new IcebergAccountEntriesReceiver(null);
                    GeneralReturns entriesResult = entriesReceiver.Receive(this.Parameters);
                    if (entriesResult != GeneralReturns.Success)
                    {
                        Log.Write(string.Format(Messages.IcebergAccountEntriesReturn(), entriesResult), 1L, 0L, SolutionCodes.None);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Messages.IcebergAccountEntriesError() + ex.Message, 1L, 0L, SolutionCodes.None);
                }

                try
                {
                    // The processing step uses a separate receiver instance and calls Process
                    // instead of Receive.
                    IcebergAccountEntriesReceiver processingReceiver = new IcebergAccountEntriesReceiver(null);
                    GeneralReturns processingResult = processingReceiver.Process(this.Parameters);
                    if (processingResult != GeneralReturns.Success)
                    {
                        Log.Write(string.Format(Messages.IcebergAccountProcessingReturn(), processingResult), 1L, 0L, SolutionCodes.None);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Messages.IcebergAccountProcessingError() + ex.Message, 1L, 0L, SolutionCodes.None);
                }

                // Success is returned whatever the three steps returned; their failures show up
                // only in the log.
                return GeneralReturns.Success;
            }
            catch (Exception ex)
            {
                // This outer catch is reached only if something outside the inner handlers throws,
                // such as the Log.Write call or a message lookup inside an inner catch.
                Log.Write(Messages.IcebergFinancialAccountsGeneralError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de lançamentos de empréstimos consignados
        /// providos pelo sistema do Banco.
        /// </summary>
        private GeneralReturns ProcessLoanInformation()
        {
            try
            {
                LoanInformationProcessor processor = new LoanInformationProcessor();
                // The processor's result is returned as is, and an exception is logged before
                // Success is returned.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.PayrollLoanError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da rotina de lançamentos contábeis.
        /// </summary>
        private GeneralReturns ProcessAccountingEntries()
        {
            try
            {
                AccountingEntriesProcessor processor = new AccountingEntriesProcessor();
                // A new processor is created for each call, and its result is passed through
                // unchanged.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.AccountingEntriesError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Processamento da Rotina de plano de contas Conta Azul.
        /// </summary>
        private GeneralReturns ProcessContaAzulChartOfAccounts()
        {
            try
            {
                ContaAzulChartOfAccountsProcessor processor = new ContaAzulChartOfAccountsProcessor();
                // The processor receives only Parameters, and any exception it throws becomes a
                // logged message and a Success result.
                return processor.Process(this.Parameters);
            }
            catch (Exception ex)
            {
                Log.Write(Messages.ContaAzulChartOfAccountsError() + ex.Message, 1L, 0L, SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }
    }
}
