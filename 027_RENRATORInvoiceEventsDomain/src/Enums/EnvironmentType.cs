namespace RENRATOR.InvoiceEvents.Domain.Enums
{
    /// <summary>
    /// Type of NFe environment.
    /// </summary>
    public enum EnvironmentType
    {
        /// <summary>
        /// Homologation (test) environment.
        /// </summary>
        Homologation = 1,

        /// <summary>
        /// Production environment.
        /// </summary>
        Production = 2
    }
}
