/*
 * Starts and stops one WebSocket client for the OnvioWebSocket destination type. Iniciar first
 * asks the database whether that destination is configured. It then turns each execution group row
 * into service objects and passes them to a WebSocketServiceStarter, along with
 * OnvioClientWebSocketConnection, OnvioWebSocketSendReceiveStrategy and
 * OnvioWebSocketMessageHandle, and starts it on a background task. The starter is kept in a field
 * that FinalizarWebSocket later shuts down, so FinalizarWebSocket has nothing to stop unless
 * Iniciar ran first.
 */
using atendimento.Transmissao.WebSocket.Onvio.FrameWork.Models;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.WebSockets.Managed;
using System.Threading;
using System.Threading.Tasks;

namespace TorreTro_cSharp
{
    public class WebSocketOnvio
    {
        /// <summary>
        /// Stays null when the destination is not configured or Iniciar was never called;
        /// FinalizarWebSocket checks for that.
        /// </summary>
        WebSocketServiceStarter<ServerWebSocketOnvioContext> _clientWebSocketHandler;
        public const string API_VERSION = "1.0"; 
        public void Iniciar(MultiConexaoSybase conexao)
        {
            if (VerificarExistenciaWebSocketNoBanco(conexao))
            {
                List<AbstractWebSocketService> servicesToRegister = ObterServicosParaRegistrar(conexao);
                _clientWebSocketHandler = new WebSocketServiceStarter<ServerWebSocketOnvioContext>(servicesToRegister, new OnvioClientWebSocketConnection(), new OnvioWebSocketSendReceiveStrategy(),
                    new OnvioWebSocketMessageHandle());
                // Start runs on a thread-pool task, so Iniciar returns without waiting, and
                // exceptions thrown by Start stay inside that task.
                Task.Run(() => IniciarServidor());
            }
        }

        private bool VerificarExistenciaWebSocketNoBanco(MultiConexaoSybase conexao)
        {
            bool retorno = false;
            ODBCManager odbcManagerClientWebSockets = new ODBCManager()
            {
                CommandModel = CommandModelCreator.GetCommandExistsByDestinationType(atendimento.Enums.DestinationType.OnvioWebSocket),
                TableName = VariaveisGlobaisDadosEmpresa.TabelaEmpresa
            };
            using (DataTable table = conexao.GetDataTable(odbcManagerClientWebSockets, false))
            { 
                // Any returned row counts as configured; the row contents are not read.
                retorno = table.Rows.Count > 0;
            }
            return retorno;
        }

        private List<AbstractWebSocketService> ObterServicosParaRegistrar(MultiConexaoSybase conexao)
        {
            List<AbstractWebSocketService> servicosParaRegistrar = new List<AbstractWebSocketService>();
            ODBCManager odbcManager = new ODBCManager()
            {
                CommandModel = CommandModelCreator.GetCommandByDestinationType(atendimento.Enums.DestinationType.OnvioWebSocket),
                TableName = VariaveisGlobaisDadosEmpresa.TabelaEmpresa
            };
            using (DataTable table = conexao.GetDataTable(odbcManager, false))
            {
                foreach (DataRow row in table.Rows)
                {
                    // Each row's execution group column is converted to int and cast to
                    // ExecutionGroup. Convert.ToInt32 throws on DBNull or non-numeric text. Groups
                    // without a case add nothing. Rows are not de-duplicated, so a repeated group
                    // registers its services again.
                    switch ((atendimento.Enums.ExecutionGroup)Convert.ToInt32(row[VariaveisGlobaisDadosEmpresa.ExecutionGroupName]))
                    {
                        // Example: one OnvioBoxe row and one PlanoContasContaAzul row yield
                        // BoxeManifestServices, BoxeSatisfactionServices and
                        // ContaAzulAccountPlanService, in that order.
                        case atendimento.Enums.ExecutionGroup.OnvioBoxe:
                            servicosParaRegistrar.Add(new BoxeManifestServices());
                            servicosParaRegistrar.Add(new BoxeSatisfactionServices());
                            break;
                        case atendimento.Enums.ExecutionGroup.BaixaEncargosContaAzul:
                            servicosParaRegistrar.Add(new ContaAzulRechargeDiscountService());
                            break;
                        case atendimento.Enums.ExecutionGroup.LancamentosContabeis:
                            servicosParaRegistrar.Add(new AccountedBatchServices());
                            break;
                        case atendimento.Enums.ExecutionGroup.LancamentosIceberg:
                            servicosParaRegistrar.Add(new IcebergEventsServices());
                            break;
                        case atendimento.Enums.ExecutionGroup.ContasFinanceirasIceberg:
                            servicosParaRegistrar.Add(new IcebergFinancialAccountsServices());
                            break;
                        case atendimento.Enums.ExecutionGroup.PlanoContasContaAzul:
                            servicosParaRegistrar.Add(new ContaAzulAccountPlanService());
                            break;
                        case atendimento.Enums.ExecutionGroup.BrClientWebSocket:
                            servicosParaRegistrar.Add(new DominioSyncEvents());
                            break;
                        case atendimento.Enums.ExecutionGroup.ApuracaoAssistidaRecebimento:
                            servicosParaRegistrar.Add(new DominioPartnershipPayroll());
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
                // Shutdown is requested first, and the wait check then gets 15000 as its timeout.
                // A false result does not throw or retry.
                _clientWebSocketHandler.Finalize();
                bool isFinished = _clientWebSocketHandler.IsWaitingTasksFinishedWithTimeoutCheck(15000);
                if (!isFinished)
                {
                    // An unfinished shutdown is only logged as a warning under the transmission
                    // module. It is tagged with the current thread's name, which is null for an
                    // unnamed thread.
                    TorreTro.ClsGravarMensagem.SalvarMensagem(VariaveisGlobaisConstantes.MENSAGEM_AVISO, Thread.CurrentThread.Name,
                        VariaveisGlobaisConstantes.MODULO_TRANSMISSAO,
                        VariaveisGlobaisConstantes.MODO_EXECUCAO_APPLIC, null);
                }
            }
        }

        private void IniciarServidor()
        {
            // Runs on the task created in Iniciar, which is only started after the field has been
            // assigned.
            _clientWebSocketHandler.Start();
        }
    }
}
