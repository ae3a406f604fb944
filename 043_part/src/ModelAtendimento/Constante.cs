namespace ModelAtendimento
{
    /// <summary>
    /// Hidden string table ModelAtendimento.Constante (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Constante
    {
        public static class DaoChaveNatural
        {
            public static string COMMAND_MODEL_1 => hc[0] ?? hd(0, 0, 0);
            public static string COMMAND_MODEL_2 => hc[1] ?? hd(1, 0, 0);
            public static string COMMAND_MODEL_3 => hc[2] ?? hd(2, 0, 0);
            public static string TABLE_NAME_CHAVE_NATURAL => hc[3] ?? hd(3, 0, 0);
            public static string CODIGO_EMPRESA => hc[4] ?? hd(4, 0, 0);
            public static string CAMPO => hc[5] ?? hd(5, 0, 0);
            public static string CHAVE_NATURAL => hc[6] ?? hd(6, 0, 0);
            public static string SERIE => hc[7] ?? hd(7, 0, 0);
            public static string Constant8 => hc[8] ?? hd(8, 0, 0);
            public static string COMMAND_MODEL_4 => hc[9] ?? hd(9, 0, 0);
            public static string COMMAND_MODEL_5 => hc[10] ?? hd(10, 0, 0);
            public static string COMMAND_MODEL_6 => hc[11] ?? hd(11, 0, 0);
            public static string COMMAND_MODEL_7 => hc[12] ?? hd(12, 0, 0);
            public static string COMMAND_MODEL_8 => hc[13] ?? hd(13, 0, 0);
            public static string COMMAND_MODEL_9 => hc[14] ?? hd(14, 0, 0);
            public static string COMMAND_MODEL_10 => hc[15] ?? hd(15, 0, 0);
            public static string COMMAND_MODEL_11 => hc[16] ?? hd(16, 0, 0);
            public static string TIPO => hc[17] ?? hd(17, 0, 0);
            public static string TIPO_PADRAO => hc[18] ?? hd(18, 0, 0);
            public static string STATUS => hc[19] ?? hd(19, 0, 0);
            public static string COMMAND_MODEL_15 => hc[20] ?? hd(20, 0, 0);
            public static string CHAVE_NATURAL_LIM => hc[21] ?? hd(21, 0, 0);
            public static string COMMAND_MODEL_13 => hc[22] ?? hd(22, 0, 0);
            public static string COMMAND_MODEL_12 => hc[23] ?? hd(23, 0, 0);
            public static string Constant4 => hc[24] ?? hd(24, 0, 0);
            public static string VALOR_INICIAL => hc[25] ?? hd(25, 0, 0);
            public static string COMMAND_MODEL_14 => hc[26] ?? hd(26, 0, 0);
            public static string CURINGA => hc[27] ?? hd(27, 0, 0);
            public static string Constant9 => hc[28] ?? hd(28, 0, 0);
        }

        private static readonly string[] hc = new string[29];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Constante).Assembly.GetManifestResourceStream("ModelAtendimento.Constante") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos ModelAtendimento.Constante: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos ModelAtendimento.Constante: a codificação do recurso não é conhecida.");
        }
    }
}
