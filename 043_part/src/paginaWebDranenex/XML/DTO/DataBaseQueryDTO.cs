namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// A checker's query of the web page's data (EmailChecker): the method asked for (the base's
    /// Id), its version and the client's hash. Written from its caller.
    /// </summary>
    public class DataBaseQueryDTO : BaseQueryDTO
    {
        public string paginaWebDranenex_Versao { get; set; }

        public string HashClient { get; set; }
    }
}
