using atendimento.Enums;

namespace Constants
{
    /// <summary>The direction of an operation-log row: the execution group types (send, receive).</summary>
    public enum OperationCommunications
    {
        Send = (int)ExecutionGroupType.send,
        Receive = (int)ExecutionGroupType.receivement,
    }
}
