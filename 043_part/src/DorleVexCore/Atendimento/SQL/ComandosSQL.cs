namespace DorleVexCore.Atendimento.SQL
{
    /// <summary>
    /// Hidden string table DorleVexCore.Atendimento.SQL.ComandosSQL (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class ComandosSQL
    {
        public static string SQL_SELECT_AUTH => hc[0] ?? hd(0, 0, 0);
        public static string SQL_SELECT_OR_INSERT_AUTH_UPDATED => hc[1] ?? hd(1, 0, 0);
        public static string SQL_UPDATE_AUTH_UPDATED => hc[2] ?? hd(2, 0, 0);
        public static string SQL_INSERT_AUTH_UPDATED => hc[3] ?? hd(3, 0, 0);
        public static string TABELA_COMPETENCIA => hc[4] ?? hd(4, 0, 0);
        public static string PARAM_MES => hc[5] ?? hd(5, 0, 0);
        public static string PARAM_ANO => hc[6] ?? hd(6, 0, 0);
        public static string SQL_COMPETENCIA_INICIO => hc[7] ?? hd(7, 0, 0);
        public static string SQL_COMPETENCIA_FIM => hc[8] ?? hd(8, 0, 0);
        public static string TABELA_MOVIMENTO => hc[9] ?? hd(9, 0, 0);
        public static string SQL_MOVIMENTO => hc[10] ?? hd(10, 0, 0);
        public static string TABELA_LANCAMENTOS => hc[11] ?? hd(11, 0, 0);
        public static string SQL_LANCAMENTOS => hc[12] ?? hd(12, 0, 0);
        public static string TABELA_PERIODO => hc[13] ?? hd(13, 0, 0);
        public static string SQL_PERIODO => hc[14] ?? hd(14, 0, 0);
        public static string TABELA_RESUMO => hc[15] ?? hd(15, 0, 0);
        public static string SQL_RESUMO => hc[16] ?? hd(16, 0, 0);
        public static string TABELA_TOTAIS => hc[17] ?? hd(17, 0, 0);
        public static string SQL_TOTAIS => hc[18] ?? hd(18, 0, 0);
        public static string TABELA_CADASTRO => hc[19] ?? hd(19, 0, 0);
        public static string SQL_CADASTRO_INICIO => hc[20] ?? hd(20, 0, 0);
        public static string SQL_CADASTRO_FIM => hc[21] ?? hd(21, 0, 0);
        public static string TABELA_CADASTRO_COMPLEMENTAR => hc[22] ?? hd(22, 0, 0);
        public static string SQL_CADASTRO_COMPLEMENTAR_INICIO => hc[23] ?? hd(23, 0, 0);
        public static string SQL_CADASTRO_COMPLEMENTAR_FIM => hc[24] ?? hd(24, 0, 0);
        public static string TABELA_COMPLETA => hc[25] ?? hd(25, 0, 0);
        public static string SQL_COMPLETA => hc[26] ?? hd(26, 0, 0);

        private static readonly string[] hc = new string[27];

        private static string hd(int index, int start, int length)
        {
            if (typeof(ComandosSQL).Assembly.GetManifestResourceStream("DorleVexCore.Atendimento.SQL.ComandosSQL") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DorleVexCore.Atendimento.SQL.ComandosSQL: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DorleVexCore.Atendimento.SQL.ComandosSQL: a codificação do recurso não é conhecida.");
        }
    }
}
