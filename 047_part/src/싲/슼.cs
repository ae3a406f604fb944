using System;
using AgenteExecucaoAssistente.Enums;
using AgenteExecucaoAssistenteVirtual;
using EFIntegration.PGSQL;
using OnvioMessengerCommons.Database.Tables;
using OnvioMessengerCommons.Enums;
using Servicos;

namespace 싲 {
    /// <summary>
    /// The agent the form runs: the launcher of the dispatcher and the update manager, with the
    /// server state machine and the execution control beside them.
    /// </summary>
    public class 슼 : Launcher {
        private readonly AgenteExecucaoForm _form;
        private readonly AgenteServidor _server;
        private readonly AgenteInternalExecutionControl _executionControl;

        /// <summary>Tells the handler of each state the server moves to.</summary>
        public static void 싲(EventHandler<Estado> o) {
            AgenteServidor.OnEstadoChanged += o;
        }

        public 슼(AgenteExecucaoForm o) {
            _form = o;
            _server = new AgenteServidor(typeof(AgenteServidor).Name);
            _server.DefinirLauncher(this);
            _executionControl = new AgenteInternalExecutionControl(typeof(AgenteInternalExecutionControl).Name);
        }

        /// <summary>Whether the agent can start: its database answers.</summary>
        public bool CanStart() {
            try {
                if (AgentSettings.IsLocalMode()) {
                    return new PGSQL().ConnectDatabase(AgentSettings.ChatbotDatabase, AgentSettings.ChatbotHost, AgentSettings.ChatbotPort, AgentSettings.ChatbotUser, AgentSettings.ChatbotPassword, SystemDbContextEnum.CHATBOT);
                }
                var database = new EmployeeChatbotDb(GetType().ToString(), AgentSettings.Login);
                database.ConnectDatabase();
                database.DisconnectDatabase();
                return true;
            } catch (Exception ex) {
                Logger.Write(GetType().Name, ex.Message, ex);
                return false;
            }
        }

        /// <summary>Starts the server state machine and the execution control.</summary>
        public void 슎() {
            _server.Start(true);
            _executionControl.Start(true);
        }

        /// <summary>Starts the dispatch of actions and the update manager.</summary>
        public void 슬() {
            Kernel.Start(this);
            ProcessManagerAtualiza.Start();
        }

        /// <summary>Stops everything; while actions run it asks first, and a no throws StopCancelledException.</summary>
        public void Stop() {
            Kernel.Stop(true);
            ProcessManagerAtualiza.Stop();
            _server.Stop(false);
            _executionControl.Stop(false);
        }

        /// <summary>Started as a service: the form closes without asking.</summary>
        public void 쌅() {
            _form.SilentClose = true;
        }

        /// <summary>Whether an update of the agent is running (it must not start meanwhile).</summary>
        public bool 싰() {
            try {
                var database = new EmployeeChatbotDb(GetType().ToString(), AgentSettings.Login);
                database.ConnectDatabase();
                try {
                    ChatbotVersion version = DatabaseIntegration.QueryExtensions.GetFirstOrDefault(database.ChatbotVersions);
                    return version != null && version.RunningUpdate == ChatbotYesNo.Yes;
                } finally {
                    database.DisconnectDatabase();
                }
            } catch (Exception ex) {
                Logger.Write(GetType().Name, ex.Message, ex);
                return false;
            }
        }

        /// <summary>Ends the agents and the program, for an update.</summary>
        public override void Encerrar() {
            base.Encerrar();
            _server.Stop(false);
            _executionControl.Stop(false);
            _form.Invoke(new Action(_form.ForceExit));
        }
    }
}
