/*
 * Windows error numbers that have an online solution page; None means no match.
 */
namespace SolutionCenterComponents.Enums
{
    public enum WindowsExceptionWithSolutionOnline
    {
        None = 0,
        SpecifiedServiceDoesNotExist = 1060
    }
}
