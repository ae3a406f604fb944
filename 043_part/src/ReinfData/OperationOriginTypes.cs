using atendimento.Enums;

namespace Constants
{
    /// <summary>The origin of an operation-log row: the destination types.</summary>
    public enum OperationOriginTypes
    {
        OnvioMessenger = (int)DestinationType.OnvioMessenger,
    }
}
