namespace 꽫
{
    /// <summary>
    /// One integration parameter GarveLia lists for a company (a financial account): its GarveLia
    /// identifier and description.
    /// </summary>
    public class IntegrationParameter
    {
        public System.Guid 꼩꾒 { get; set; }
        public string 꼩꽞 { get; set; }
    }
}
