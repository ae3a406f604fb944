namespace TorreTro.Core
{
    /// <summary>
    /// The address of the integration API the company-block check asks, from the service's hidden
    /// texts (the check fails plainly while they are not available).
    /// </summary>
    public static class ApiSettings
    {
        public static string BaseAddress
        {
            get { return TorreTro.Persistence.Queries.IntegrationApiAddress(); }
        }
    }
}
