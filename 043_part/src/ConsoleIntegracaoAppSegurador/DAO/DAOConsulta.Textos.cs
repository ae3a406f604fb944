namespace ConsoleIntegracaoAppSegurador.DAO
{
    /// <summary>
    /// The other half of DAOConsulta: the SQL fragments, XML names and messages it builds its commands
    /// and logs from. They are values the project does not have, not one of the product's hidden
    /// tables: each reads its slot of hc, which stays empty, so hd fails plainly. Nothing here is made up.
    /// </summary>
    public partial class DAOConsulta
    {
        private static string COMMA => hc[0] ?? hd(0, 0, 0);
        private static string SELECT_PREVISAO => hc[1] ?? hd(1, 0, 0);
        private static string DEFAULT_SELECT => hc[2] ?? hd(2, 0, 0);
        private static string FROM => hc[3] ?? hd(3, 0, 0);
        private static string OPEN_CHAVES => hc[4] ?? hd(4, 0, 0);
        private static string CLOSE_CHAVES => hc[5] ?? hd(5, 0, 0);
        private static string DOT => hc[6] ?? hd(6, 0, 0);
        private static string WHERE => hc[7] ?? hd(7, 0, 0);
        private static string STR_ID => hc[8] ?? hd(8, 0, 0);
        private static string EMPTY => hc[9] ?? hd(9, 0, 0);
        private static string COUNT => hc[10] ?? hd(10, 0, 0);
        private static string AS => hc[11] ?? hd(11, 0, 0);
        private static string MAX_NM_TABELA => hc[12] ?? hd(12, 0, 0);
        private static string GROUP_NM_TABELA => hc[13] ?? hd(13, 0, 0);
        private static string BIN_INTEGRACAO_APP => hc[14] ?? hd(14, 0, 0);
        private static string CALL => hc[15] ?? hd(15, 0, 0);
        private static string BIN_INTEGRACAO_APP_VERIFICA_IMPORTACAO_TIPO_TABELA => hc[16] ?? hd(16, 0, 0);
        private static string OPEN_PARENTESIS_INT => hc[17] ?? hd(17, 0, 0);
        private static string BIN_INTEGRACAO_APP_VERIFICA_IMPORTACAO => hc[18] ?? hd(18, 0, 0);
        private static string ESTRUTURA_SEQUENCIAL => hc[19] ?? hd(19, 0, 0);
        private static string IN_SIZE_KEY => hc[20] ?? hd(20, 0, 0);
        private static string IN_GUID_KEY => hc[21] ?? hd(21, 0, 0);
        private static string STR_RESULT => hc[22] ?? hd(22, 0, 0);

        private static readonly string[] hc = new string[23];

        private static string hd(int index, int start, int length)
        {
            throw new System.NotSupportedException("ConsoleIntegracaoAppSegurador.DAO.DAOConsulta: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
