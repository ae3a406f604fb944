/*
 * Report situations: 0 is OK, and the negative values name the other cases.
 */
namespace OnvioMessengerCommons.Enums
{
    public enum ChatbotReportSituation
    {
        OutOfDateExternal = -3,
        OutOfDateIntenal = -2,
        Nonexistent = -1,
        OK = 0
    }
}
