/*
 * Yes-or-no flag stored as 0 for No and 1 for Yes.
 */
namespace OnvioMessengerCommons.Enums
{
    public enum ChatbotYesNo
    {
        No,
        Yes
    }
}
