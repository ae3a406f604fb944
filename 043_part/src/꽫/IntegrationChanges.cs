namespace 꽫
{
    /// <summary>
    /// The changes GarveLia reports since a date, with the date to ask from next time.
    /// </summary>
    public class IntegrationChanges
    {
        public System.Collections.Generic.List<IntegrationDocument> 꼩꼯 { get; set; }
        public System.DateTime 꼩꼡 { get; set; }
    }
}
