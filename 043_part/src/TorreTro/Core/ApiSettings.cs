namespace TorreTro.Core
{
    /// <summary>
    /// The address of the integration API the company-block check asks: a value the project does
    /// not have (read from Queries, the check fails plainly).
    /// </summary>
    public static class ApiSettings
    {
        public static string BaseAddress
        {
            get { return TorreTro.Persistence.Queries.IntegrationApiAddress(); }
        }
    }
}
