namespace DominioESocialService.Util
{
    /// <summary>
    /// Hidden string table DominioESocialService.Util.TextosRotinas (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// Entries 6 to 9, 24 and 28 to 32 are read only by classes written for the project (the
    /// Metodos classes of the last query dates): they are not the product's hidden values but
    /// values the project does not have, so hv fails plainly, saying so.
    /// </summary>
    internal static partial class TextosRotinas
    {
        public static string NomeRotinaContasPagar => hc[0] ?? hd(0, 0, 0);
        public static string ErroAtualizarContasPagar => hc[1] ?? hd(1, 0, 0);
        public static string SeparadorStackTrace => hc[2] ?? hd(2, 0, 0);
        public static string OrigemLogContasPagar => hc[3] ?? hd(3, 0, 0);
        public static string TipoLogErro => hc[4] ?? hd(4, 0, 0);
        public static string FormatoData => hc[5] ?? hd(5, 0, 0);
        public static string SqlAtualizarDataUltimaConsultaContasPagar => hv(6);
        public static string TabelaDataUltimaConsulta => hv(7);
        public static string ParametroHash => hv(8);
        public static string ParametroData => hv(9);
        public static string OrigemPadrao => hc[10] ?? hd(10, 0, 0);
        public static string PrefixoEndpoint => hc[11] ?? hd(11, 0, 0);
        public static string SufixoEndpoint => hc[12] ?? hd(12, 0, 0);
        public static string SufixoEndpointRetorno => hc[13] ?? hd(13, 0, 0);
        public static string SufixoServico => hc[14] ?? hd(14, 0, 0);
        public static string NomeRotinaFolhaEscrita => hc[15] ?? hd(15, 0, 0);
        public static string ModuloFolhaEscrita => hc[16] ?? hd(16, 0, 0);
        public static string PrefixoCaminho => hc[17] ?? hd(17, 0, 0);
        public static string VersaoPadrao => hc[18] ?? hd(18, 0, 0);
        public static string ChaveRegistroSoftware => hc[19] ?? hd(19, 0, 0);
        public static string ChaveRegistroFabricante => hc[20] ?? hd(20, 0, 0);
        public static string ChaveRegistroProduto => hc[21] ?? hd(21, 0, 0);
        public static string ValorRegistroVersao => hc[22] ?? hd(22, 0, 0);
        public static string VersaoVazia => hc[23] ?? hd(23, 0, 0);
        public static string SqlAtualizarDataUltimaConsultaFolhaEscrita => hv(24);
        public static string NomeRotinaFolhaIntegrado => hc[25] ?? hd(25, 0, 0);
        public static string ErroAtualizarFolhaIntegrado => hc[26] ?? hd(26, 0, 0);
        public static string OrigemLogFolhaIntegrado => hc[27] ?? hd(27, 0, 0);
        public static string SqlAtualizarDataUltimaConsultaFolhaIntegrado => hv(28);
        public static string SqlDataUltimaConsultaContasPagar => hv(29);
        public static string ParametroIndicador => hv(30);
        public static string SqlDataUltimaConsultaFolhaEscrita => hv(31);
        public static string SqlDataUltimaConsultaFolhaIntegrado => hv(32);

        private static readonly string[] hc = new string[33];

        private static string hd(int index, int start, int length)
        {
            if (typeof(TextosRotinas).Assembly.GetManifestResourceStream("DominioESocialService.Util.TextosRotinas") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DominioESocialService.Util.TextosRotinas: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DominioESocialService.Util.TextosRotinas: a codificação do recurso não é conhecida.");
        }

        private static string hv(int index)
        {
            throw new System.NotSupportedException("DominioESocialService.Util.TextosRotinas: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
