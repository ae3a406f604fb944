namespace RENRATOR.InvoiceEvents.Domain.Enums
{
    /// <summary>
    /// Extension methods for EnvironmentType.
    /// </summary>
    public static class EnvironmentTypeExtensions
    {
        /// <summary>
        /// Converts the environment type to the SOAP tpAmb value.
        /// </summary>
        public static int ToSoapTpAmb(this EnvironmentType environmentType)
        {
            // The SOAP value is not the enum's numeric value. Production (2) gives 1, and any
            // other value, including Homologation (1), gives 2.
            return environmentType == EnvironmentType.Production ? 1 : 2;
        }
    }
}
