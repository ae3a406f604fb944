namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// Hidden string table paginaWebDranenex.XML.DTO.TextosPaginaWeb (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class TextosPaginaWeb
    {
        public static string NomeAplicacao() => hc[0] ?? hd(0, 0, 0);
        public static string Codificacao() => hc[1] ?? hd(1, 0, 0);
        public static string UserAgentAusente() => hc[2] ?? hd(2, 0, 0);
        public static string EnderecoSomenteLeitura() => hc[3] ?? hd(3, 0, 0);
        public static string Endereco() => hc[4] ?? hd(4, 0, 0);

        private static readonly string[] hc = new string[5];

        private static string hd(int index, int start, int length)
        {
            if (typeof(TextosPaginaWeb).Assembly.GetManifestResourceStream("paginaWebDranenex.XML.DTO.TextosPaginaWeb") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos paginaWebDranenex.XML.DTO.TextosPaginaWeb: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos paginaWebDranenex.XML.DTO.TextosPaginaWeb: a codificação do recurso não é conhecida.");
        }
    }
}
