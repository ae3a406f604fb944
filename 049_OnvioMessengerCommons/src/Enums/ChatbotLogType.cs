/*
 * Log types with explicit values: -1 for errors, 0 for information.
 */
namespace OnvioMessengerCommons.Enums
{
    public enum ChatbotLogType
    {
        Error = -1,
        Info = 0
    }
}
