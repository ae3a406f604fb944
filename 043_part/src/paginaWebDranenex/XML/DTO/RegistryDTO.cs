namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// An answer of the web page's service as a checker keeps it (EmailChecker): the text received.
    /// Written from its caller.
    /// </summary>
    public class RegistryDTO
    {
        private readonly string conteudo;

        public RegistryDTO(string conteudo)
        {
            this.conteudo = conteudo;
        }

        public string getConteudo()
        {
            return this.conteudo;
        }
    }
}
