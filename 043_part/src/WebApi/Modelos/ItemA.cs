namespace Modelos
{
    /// <summary>
    /// An item IntegrationService sends, one request each (Send(List&lt;ItemA&gt;)). Written from its
    /// caller, which reads only its id (converted to a number when a send fails).
    /// </summary>
    public class ItemA
    {
        public string Id { get; set; }
    }
}
