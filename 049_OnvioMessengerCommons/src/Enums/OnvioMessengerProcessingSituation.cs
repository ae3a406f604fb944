/*
 * Processing states stored by explicit value: negative values cover the error and exception
 * outcomes, 0 is Pending, and 1 to 6 name later stages. Renumbering any value changes what stored
 * rows mean.
 */
namespace OnvioMessengerCommons.Enums
{
    public enum OnvioMessengerProcessingSituation
    {
        ResendActionDWError = -8,
        ResponseClientError = -7,
        PublicationError = -6,
        DocumentAlreadyExists = -5,
        DocumentAlreadyViewed = -4,
        DependsConfirmation = -3,
        ErrorWithoutReason = -2,
        Error = -1,
        Pending = 0,
        Processing = 1,
        WaitingClientPortalPublish = 2,
        WaitingClientResponseSend = 3,
        Concluded = 4,
        ConcludedRecoveredBackup = 5,
        Processed = 6
    }
}
