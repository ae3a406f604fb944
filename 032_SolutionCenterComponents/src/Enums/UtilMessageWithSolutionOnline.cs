/*
 * Converts a Windows error number into the enum of errors that have an online solution, returning
 * the given default (None unless another is passed) if the conversion throws.
 */
namespace SolutionCenterComponents.Enums
{
    public static class UtilMessageWithSolutionOnline
    {
        public static WindowsExceptionWithSolutionOnline TryParse(int messageSolution, WindowsExceptionWithSolutionOnline messageSolutionDefault = WindowsExceptionWithSolutionOnline.None)
        {
            try
            {
                return (WindowsExceptionWithSolutionOnline)messageSolution;
            }
            catch
            {
                return messageSolutionDefault;
            }
        }
    }
}
