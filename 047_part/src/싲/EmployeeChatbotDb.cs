using System.Net;
using DatabaseIntegration;
using OnvioMessengerCommons.Database.Tables;

namespace 싲 {
    /// <summary>
    /// The agent's tables in the accounting (Sybase) database, on the data source of the executor
    /// (AgentSettings.GetExecutorName()) with the given login.
    /// </summary>
    public class EmployeeChatbotDb : DbContext {
        private readonly DbSet<ChatbotActions> _actions;
        private readonly DbSet<ChatbotRequestControl> _requestControl;
        private readonly DbSet<ChatbotError> _errors;
        private readonly DbSet<ChatbotExecutionAgent> _agents;

        public EmployeeChatbotDb(string connectionIdentifier, NetworkCredential login)
            : base(AgentSettings.GetExecutorName(), login?.UserName, login?.SecurePassword, connectionIdentifier, false) {
            _actions = new DbSet<ChatbotActions>(this);
            _requestControl = new DbSet<ChatbotRequestControl>(this);
            _errors = new DbSet<ChatbotError>(this);
            _agents = new DbSet<ChatbotExecutionAgent>(this);
            ChatbotVersions = new DbSet<ChatbotVersion>(this);
            ChatbotExecutionControls = new DbSet<ChatbotExecutionControl>(this);
            GeneralSystemProperties = new DbSet<GeneralSystemProperties>(this);
        }

        public DbSet<ChatbotActions> GetChatbotActions() { return _actions; }

        public DbSet<ChatbotRequestControl> GetChatbotRequestControls() { return _requestControl; }

        public DbSet<ChatbotError> GetChatbotErrors() { return _errors; }

        public DbSet<ChatbotExecutionAgent> GetChatbotExecutionAgents() { return _agents; }

        public DbSet<ChatbotVersion> ChatbotVersions { get; }

        public DbSet<ChatbotExecutionControl> ChatbotExecutionControls { get; }

        public DbSet<GeneralSystemProperties> GeneralSystemProperties { get; }
    }
}
