/*
 * Names the support sites the solution link can point to; PROD is the fallback.
 */
namespace SolutionCenterComponents.Enums
{
    public enum EnvironmentSolutionCenter
    {
        PROD,
        QA,
        QED,
        DEMO
    }
}
