using System;
using atendimento.Enums;

namespace OrchestrationCore
{
    /// <summary>
    /// The settings of the execution an orchestrator runs in, written from its callers: the host
    /// (Orchestration.OrchestratorHost) sets them for its worker's thread from the worker's job,
    /// connection and log before running its orchestrators, which read them (the group, through
    /// Initialize the parameters, control and log). The channel connection is the socket client a
    /// host was given, none for the service's workers.
    /// </summary>
    public class ExecutionSettings
    {
        [ThreadStatic]
        private static ExecutionSettings current;

        private readonly ExecutionParameters parameters;
        private readonly ExecutionControl control;
        private readonly Log log;
        private readonly object connection;

        public ExecutionSettings(ExecutionParameters parameters, ExecutionControl control, Log log, object connection)
        {
            this.parameters = parameters;
            this.control = control;
            this.log = log;
            this.connection = connection;
        }

        /// <summary>The settings of the current thread's execution; null before a host sets them.</summary>
        public static ExecutionSettings Current()
        {
            return current;
        }

        public static void SetCurrent(ExecutionSettings settings)
        {
            current = settings;
        }

        public ExecutionGroup GetExecutionGroup()
        {
            return this.parameters.GetExecutionGroup();
        }

        public ExecutionParameters GetParameters()
        {
            return this.parameters;
        }

        public ExecutionControl GetExecutionControl()
        {
            return this.control;
        }

        public Log GetLog()
        {
            return this.log;
        }

        public object GetConnection()
        {
            return this.connection;
        }
    }
}
