using atendimento.Enums;

namespace Constants
{
    /// <summary>The state an operation-log row is written with: the action statuses.</summary>
    public enum OperationStatesCode
    {
        Start = (int)ActionStatus.Started,
    }
}
