namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// Values (SQL, names and texts) that the classes written for the project read here and that
    /// the project does not have: this is not one of the product's hidden tables. Each accessor
    /// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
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
            throw new System.NotSupportedException("paginaWebDranenex.XML.DTO.TextosPaginaWeb: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
