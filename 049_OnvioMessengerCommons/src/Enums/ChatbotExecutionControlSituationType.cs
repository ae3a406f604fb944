/*
 * Process situations stored as 0 for Stopped and 1 for Started.
 */
namespace OnvioMessengerCommons.Enums
{
    public enum ChatbotExecutionControlSituationType
    {
        Stopped,
        Started
    }
}
