/*
 * Download states stored as integers 0, 1 and 2 in declaration order.
 */
namespace OnvioMessengerCommons.Enums
{
    public enum ChatbotDownloadVersionStatus
    {
        NoDowloadedVersion,
        ExistsDownloadVersion,
        DownloadingNewVersion
    }
}
