using System.Collections.Generic;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (IntegrationXmlLoader): the stored integration XML read as JSON,
    /// its list of items. The element's name is not known, so the property keeps the caller's name
    /// (a document whose element has another name gives a null list).
    /// </summary>
    public class IntegrationXmlContent
    {
        public IList<IntegrationXmlItem> 꼩꼳 { get; set; }
    }
}
