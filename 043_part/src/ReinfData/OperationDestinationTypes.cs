using atendimento.Enums;

namespace Constants
{
    /// <summary>The destination of an operation-log row: none (DestinationType starts at 1).</summary>
    public enum OperationDestinationTypes
    {
        NoDefined = 0,
    }
}
