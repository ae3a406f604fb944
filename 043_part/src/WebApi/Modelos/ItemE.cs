namespace Modelos
{
    /// <summary>
    /// An item IntegrationService sends, one request each (Send(List&lt;ItemE&gt;)). Written from its
    /// caller, which logs its numeric id as is when a send fails.
    /// </summary>
    public class ItemE
    {
        public int Id { get; set; }
    }
}
