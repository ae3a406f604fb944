namespace Modelos
{
    /// <summary>
    /// An item IntegrationService sends, one request each (Send(List&lt;ItemC&gt;)). Written from its
    /// caller, which reads only its id (converted to a number when a send fails).
    /// </summary>
    public class ItemC
    {
        public string Id { get; set; }
    }
}
