using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace OrchestrationCore
{
    /// <summary>
    /// What an orchestrator hands its processors (WebSocketOrchestrator: processor.Process(Parameters)):
    /// the group and destination of the worker's job and the worker's database connection.
    /// </summary>
    public class ExecutionParameters
    {
        private readonly ExecutionGroup group;
        private readonly DestinationType destination;
        private readonly MultiConexaoSybase connection;

        public ExecutionParameters(ExecutionGroup group, DestinationType destination, MultiConexaoSybase connection)
        {
            this.group = group;
            this.destination = destination;
            this.connection = connection;
        }

        public ExecutionGroup GetExecutionGroup()
        {
            return this.group;
        }

        public DestinationType GetDestination()
        {
            return this.destination;
        }

        public MultiConexaoSybase GetConnection()
        {
            return this.connection;
        }
    }
}
