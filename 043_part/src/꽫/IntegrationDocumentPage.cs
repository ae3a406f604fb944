namespace 꽫
{
    /// <summary>
    /// A page of documents GarveLia lists for a company, with the date and position to ask the next
    /// page from.
    /// </summary>
    public class IntegrationDocumentPage
    {
        public System.Collections.Generic.List<IntegrationDocument> 꼩꼷 { get; set; }
        public System.DateTime? 꼩꼿 { get; set; }
        public int? 꼩꽉 { get; set; }
    }
}
