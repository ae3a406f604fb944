using System;

namespace AgenteExecucaoAssistente.ModelDto
{
    /// <summary>
    /// A pending action as the data warehouse query returns it (columns matched by name), with
    /// what the agent needs to start and track it.
    /// </summary>
    public class ChatbotActionsDtoDW
    {
        public Guid Id { get; set; }
        public string Connection { get; set; }
        public int ExecutionTimeout { get; set; }
        public string VSisContabil { get; set; }
        public int ASisContabil { get; set; }
    }
}
