using atendimento.Enums;

namespace Processing
{
    /// <summary>The status of the processor's execution group: the worker's group status row 꽀.StatusGruposServico.</summary>
    public class ExecutionStatus
    {
        private readonly global::꽀.StatusGruposServico status;

        public ExecutionStatus(global::꽀.StatusGruposServico status)
        {
            this.status = status;
        }

        public void Update(ExecutionGroupStatus value)
        {
            this.status.AtualizarStatusGrupo(value);
        }
    }
}
