namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// What a checker's request is made with (EmailChecker): the user agent the integrations identify
    /// themselves with (꽫.꽫꽈), and the application's registry key and the answers' encoding,
    /// which are not in the checkout and are read from the hidden table (they fail there).
    /// </summary>
    public static class GetHelper
    {
        public static string GetUserAgent()
        {
            return 꽫.꽫꽈.꽀();
        }

        public static string getApplicationName()
        {
            return TextosPaginaWeb.NomeAplicacao();
        }

        public static string getEncoding()
        {
            return TextosPaginaWeb.Codificacao();
        }
    }
}
