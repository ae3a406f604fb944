using TorreTro.Engines;

namespace TorreTro.BusinessRules
{
    /// <summary>
    /// The robotics API's last error: the call it came from (RootCause), whose error message is
    /// cleared before a new answer is read.
    /// </summary>
    public static class ApplicationExceptionBusinessRule
    {
        public static WebServiceCall RootCause { get; set; }

        public static void ClearError(bool throwException)
        {
            if (RootCause != null)
            {
                RootCause.SetErrorMessage(string.Empty);
            }
        }
    }
}
