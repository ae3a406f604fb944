namespace ConsoleIntegracaoAppSegurador.DAO
{
    /// <summary>
    /// The other half of DAOEspecialista: the SQL fragments, XML names and messages it builds its commands
    /// and logs from. They are values the project does not have, not one of the product's hidden
    /// tables: each reads its slot of hc, which stays empty, so hd fails plainly. Nothing here is made up.
    /// </summary>
    public partial class DAOEspecialista
    {
        private static string STR_INTEGRACAO => hc[0] ?? hd(0, 0, 0);
        private static string NO_ARQUIVO => hc[1] ?? hd(1, 0, 0);
        private static string STR_STATUS => hc[2] ?? hd(2, 0, 0);
        private static string STR_NR_SEQUENCIA => hc[3] ?? hd(3, 0, 0);
        private static string COMMA => hc[4] ?? hd(4, 0, 0);
        private static string IN => hc[5] ?? hd(5, 0, 0);
        private static string STR_DOUBLE_AP => hc[6] ?? hd(6, 0, 0);
        private static string UPDATE => hc[7] ?? hd(7, 0, 0);
        private static string CLOSE_CHAVES => hc[8] ?? hd(8, 0, 0);
        private static string DOT => hc[9] ?? hd(9, 0, 0);
        private static string SET => hc[10] ?? hd(10, 0, 0);
        private static string EQUAL => hc[11] ?? hd(11, 0, 0);
        private static string CLOSE_PARENTESIS => hc[12] ?? hd(12, 0, 0);
        private static string ERR_UPDATE => hc[13] ?? hd(13, 0, 0);
        private static string UPDATE_TABELA => hc[14] ?? hd(14, 0, 0);
        private static string COMMA_SPACE => hc[15] ?? hd(15, 0, 0);
        private static string EQUAL_IN => hc[16] ?? hd(16, 0, 0);
        private static string WHERE_GUID_CONTABIL => hc[17] ?? hd(17, 0, 0);
        private static string AND => hc[18] ?? hd(18, 0, 0);
        private static string SIZE_KEY => hc[19] ?? hd(19, 0, 0);
        private static string STR_DD_MM_YYYY => hc[20] ?? hd(20, 0, 0);
        private static string END_KEY => hc[21] ?? hd(21, 0, 0);
        private static string ERR_UPDATE_GUID_CONTABIL => hc[22] ?? hd(22, 0, 0);
        private static string ERR_SAVE => hc[23] ?? hd(23, 0, 0);

        private static readonly AcaoLimiteColuna COLUMN_LIMITE_ACTION = new AcaoLimiteColuna();

        private static readonly string[] hc = new string[24];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("ConsoleIntegracaoAppSegurador.DAO.DAOEspecialista: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
