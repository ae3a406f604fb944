/*
 * Starts and stops a WebSocket client for the IcebergWebSocket destination type, in the same way
 * as WebSocketOnvio but with the Iceberg connection, strategy and message handler types. Iniciar
 * checks the company table for the destination and queries once whether the salary advance product
 * is active. It then maps each execution group row to services, adding LoanInformationBanking at
 * most once, and only when an Iceberg group is present and the product is active. The resulting
 * WebSocketServiceStarter runs on a background task and stays in a field. FinalizarWebSocket uses
 * that field to request shutdown, and logs a warning if pending tasks do not finish in time.
 */
using atendimento.Transmissao.WebSocket.Onvio.FrameWork.Models;
using atendimento.Transmissao.WebSocket.Onvio.Handler.Services;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using TorreTro_cSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.WebSockets.Managed;
using System.Threading;
using System.Threading.Tasks;

namespace TorreTro_cSharp
{
    public class WebSocketOnvioIceberg
    {
        /// <summary>
        /// Null until Iniciar finds the destination configured; FinalizarWebSocket skips shutdown
        /// while it is null.
        /// </summary>
        WebSocketServiceStarter<ServerWebSocketOnvioContext> _clientWebSocketHandler;
        public const string API_VERSION = "1.0";
        public void Iniciar(MultiConexaoSybase conexao)
        {
            if (VerificarExistenciaWebSocketNoBanco(conexao))
            {
                List<AbstractWebSocketService> servicesToRegister = ObterServicosParaRegistrar(conexao);
                _clientWebSocketHandler = new WebSocketServiceStarter<ServerWebSocketOnvioContext>(servicesToRegister, new IcebergClientWebSocketConnection(), new IcebergWebSocketSendReceiveStrategy(),
                    new IcebergWebSocketMessageHandle());
                // Fire-and-forget start: Iniciar returns at once, and exceptions from Start stay
                // inside the task.
                Task.Run(() => IniciarServidor());
            }
        }

        private bool VerificarExistenciaWebSocketNoBanco(MultiConexaoSybase conexao)
        {
            bool retorno = false;
            ODBCManager odbcManagerClientWebSockets = new ODBCManager()
            {
                CommandModel = CommandModelCreator.GetCommandExistsByDestinationType(atendimento.Enums.DestinationType.IcebergWebSocket),
                TableName = VariaveisGlobaisDadosEmpresa.TabelaEmpresa
            };
            using (DataTable table = conexao.GetDataTable(odbcManagerClientWebSockets, false))
            {
                // Configured means at least one row came back.
                retorno = table.Rows.Count > 0;
            }
            return retorno;
        }

        private bool VerificarProdutoBanking(MultiConexaoSybase conexao)
        {
            var retorno = false;
            ODBCManager odbcManagerClientWebSockets = new ODBCManager()
            {
                CommandModel = CommandModelCreator.GetCommandIsProductEnabled(),
                TableName = VariaveisGlobaisDadosEmpresa.TabelaEmpresaIceberg
            };
            using (DataTable table = conexao.GetDataTable(odbcManagerClientWebSockets, false))
            {
                if (table.Rows.Count > 0)
                {
                    // Reads BankingStatus from the first row only and parses its text with
                    // bool.TryParse. True or false, in any letter case, parse; 1 or yes gives
                    // false. An empty result also gives false.
                    if (!bool.TryParse(table.Rows[0][VariaveisGlobaisDadosEmpresa.BankingStatus].ToString(), out retorno))
                    {
                        retorno = false;
                    }
                }

            }
            return retorno;
        }

        private bool VerificarProdutoAdiantamentoSalarial(MultiConexaoSybase conexao)
        {
            var retorno = false;
            try
            {
                ODBCManager odbcManagerClientWebSockets = new ODBCManager()
                {
                    CommandModel = CommandModelCreator.GetCommandIsProductSalaryAdvance(),
                    TableName = VariaveisGlobaisDadosEmpresa.VerificarProdutoAdiantamentoSalarial
                };
                using (DataTable table = conexao.GetDataTable(odbcManagerClientWebSockets, false))
                {
                    // These guards keep a missing table, an empty result or a null or DBNull
                    // column away from the conversion. In each of those cases the result stays
                    // false.
                    if (table != null && table.Rows.Count > 0 && table.Rows[0]["product_activated"] != null && table.Rows[0]["product_activated"] != DBNull.Value)
                    {
                        // Only the number 1 enables the product; 0, 2 or any other integer gives
                        // false. A value that cannot be converted throws and is caught below.
                        retorno = Convert.ToInt32(table.Rows[0]["product_activated"]) == 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the query itself, is logged with the exception message
                // and becomes false, so registration continues without LoanInformationBanking.
                TorreTro.ClsGravarMensagem.SalvarMensagem(VariaveisGlobaisConstantes.MENSAGEM_ERRO + ex.Message, Thread.CurrentThread.Name,
                        VariaveisGlobaisConstantes.MODULO_CADASTROS_DESCRICAO,
                        VariaveisGlobaisConstantes.MODO_EXECUCAO_APPLIC, null);
                retorno = false;
            }

            return retorno;
        }

        private List<AbstractWebSocketService> ObterServicosParaRegistrar(MultiConexaoSybase conexao)
        {
            // Records whether LoanInformationBanking was already added, so it is registered once
            // even when both Iceberg groups appear.
            bool adicionarLoanInformationBanking = false;
            // Queried once before the loop, so every row uses the same answer and the database is
            // not queried per row.
            bool buscarProdutoAdiantamentoSalarial = this.VerificarProdutoAdiantamentoSalarial(conexao);
            List<AbstractWebSocketService> servicosParaRegistrar = new List<AbstractWebSocketService>();
            ODBCManager odbcManager = new ODBCManager()
            {
                CommandModel = CommandModelCreator.GetCommandByDestinationType(atendimento.Enums.DestinationType.IcebergWebSocket),
                TableName = VariaveisGlobaisDadosEmpresa.TabelaEmpresa
            };
            using (DataTable table = conexao.GetDataTable(odbcManager, false))
            {
                foreach (DataRow row in table.Rows)
                {
                    // Conversion throws on DBNull or non-numeric values, and unlisted groups add
                    // nothing. Only LoanInformationBanking is guarded against duplicates; other
                    // repeated rows register their services again.
                    switch ((atendimento.Enums.ExecutionGroup)Convert.ToInt32(row[VariaveisGlobaisDadosEmpresa.ExecutionGroupName]))
                    {
                        case atendimento.Enums.ExecutionGroup.OnvioBoxe:
                            servicosParaRegistrar.Add(new BoxeManifestServices());
                            servicosParaRegistrar.Add(new BoxeSatisfactionServices());
                            break;
                        case atendimento.Enums.ExecutionGroup.BaixaEncargosContaAzul:
                            servicosParaRegistrar.Add(new ContaAzulRechargeDiscountService());
                            break;
                        case atendimento.Enums.ExecutionGroup.LancamentosIceberg:
                            servicosParaRegistrar.Add(new IcebergEventsServices());
                            // Example: with the product active, rows LancamentosIceberg then
                            // ContasFinanceirasIceberg yield IcebergEventsServices,
                            // LoanInformationBanking, IcebergFinancialAccountsServices. With the
                            // product inactive, LoanInformationBanking is absent.
                            if (!adicionarLoanInformationBanking && buscarProdutoAdiantamentoSalarial)
                            {
                                servicosParaRegistrar.Add(new LoanInformationBanking());
                                adicionarLoanInformationBanking = true;
                            }
                            break;
                        case atendimento.Enums.ExecutionGroup.ContasFinanceirasIceberg:
                            servicosParaRegistrar.Add(new IcebergFinancialAccountsServices());
                            if (!adicionarLoanInformationBanking && buscarProdutoAdiantamentoSalarial)
                            {
                                servicosParaRegistrar.Add(new LoanInformationBanking());
                                adicionarLoanInformationBanking = true;
                            }
                            break;
                        // Registers LoanInformationBankingServices, a different type from the
                        // LoanInformationBanking service added above, so both can be present.
                        case atendimento.Enums.ExecutionGroup.LoanInformationBanking:
                            servicosParaRegistrar.Add(new LoanInformationBankingServices());
                            break;
                        case atendimento.Enums.ExecutionGroup.PayrollLoan:
                            servicosParaRegistrar.Add(new PayrollLoanService());
                            break;
                        case atendimento.Enums.ExecutionGroup.DominioBeneficios:
                            servicosParaRegistrar.Add((new CalculatedBenefitsipaas()));
                            break;
                        case atendimento.Enums.ExecutionGroup.LancamentosContabeis:
                        // Unlike WebSocketOnvio, LancamentosContabeis registers no
                        // AccountedBatchServices here.
                        case atendimento.Enums.ExecutionGroup.DadosAdicionaisEmpresa:
                        case atendimento.Enums.ExecutionGroup.IntegrationBanking:
                            //Sem necessidade atualmente de adicionar servicos dessas EXGP
                            break;
                    }
                }
            }
            return servicosParaRegistrar;
        }

        public void FinalizarWebSocket()
        {
            if (_clientWebSocketHandler != null)
            {
                _clientWebSocketHandler.Finalize();
                // Shutdown is requested first and then given 15000 as the wait timeout. An
                // unfinished wait is only logged, under the service-start module rather than the
                // transmission module used by WebSocketOnvio.
                bool isFinished = _clientWebSocketHandler.IsWaitingTasksFinishedWithTimeoutCheck(15000);
                if (!isFinished)
                {
                    TorreTro.ClsGravarMensagem.SalvarMensagem(VariaveisGlobaisConstantes.MENSAGEM_AVISO, Thread.CurrentThread.Name,
                        VariaveisGlobaisConstantes.MODULO_INICIAR_SERVICOS,
                        VariaveisGlobaisConstantes.MODO_EXECUCAO_APPLIC, null);
                }
            }
        }

        private void IniciarServidor()
        {
            // Runs on the task from Iniciar, after the field has been assigned.
            _clientWebSocketHandler.Start();
        }
    }
}
