namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// Base of the queries a checker posts (EmailChecker): the id of what is asked for. Written from
    /// its caller.
    /// </summary>
    public class BaseQueryDTO
    {
        public string Id { get; set; }
    }
}
