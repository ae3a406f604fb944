/*
 * Maps a Windows error number to a solution code string, or to null when no page exists for it.
 */
using SolutionCenterComponents.Enums;
using System;

namespace SolutionCenterComponents.Services
{
    public class CheckerSolutionIdForException
    {
        public String SolutionIdForException(int idWindowsException)
        {
            return solutionIdForException(UtilMessageWithSolutionOnline.TryParse(idWindowsException));
        }

        private String solutionIdForException(WindowsExceptionWithSolutionOnline idWindowsException)
        {
            // Only 1060 has a code; every other number, including None, yields null.
            if (idWindowsException == WindowsExceptionWithSolutionOnline.SpecifiedServiceDoesNotExist)
            {
                return "8017";
            }
            return null;
        }
    }
}
