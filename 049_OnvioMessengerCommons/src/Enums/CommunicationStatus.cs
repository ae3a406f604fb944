/*
 * Communication states numbered 0 to 5 in declaration order.
 */
namespace OnvioMessengerCommons.Enums
{
    public enum CommunicationStatus
    {
        None,
        Running,
        Stopped,
        LoginError,
        GeneralError,
        NeedStart
    }
}
