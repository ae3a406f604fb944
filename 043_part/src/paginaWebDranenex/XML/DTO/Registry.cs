namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// The registry a checker keeps (EmailChecker's getRegistry/setRegistry). Written from its
    /// caller, which creates it and uses no member of it.
    /// </summary>
    public class Registry
    {
    }
}
