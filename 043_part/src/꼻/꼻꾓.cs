namespace 꼻
{
    /// <summary>
    /// The SQL of the Reinf returns and of the XML document imports (the importers and the Reinf
    /// return processors run these), hidden the way the project hides its strings, in the form of
    /// a.gv; two entries are chosen by the table they serve. The data resource is not part of the
    /// project, so every entry fails (hd).
    /// </summary>
    public static class 꼻꾓
    {
        public static string 꼠() => hc[0] ?? hd(0);
        public static string 꼥() => hc[1] ?? hd(1);
        public static string 꼦() => hc[2] ?? hd(2);
        public static string 꼰() => hc[3] ?? hd(3);
        public static string 꼲() => hc[4] ?? hd(4);
        public static string 꼴() => hc[5] ?? hd(5);
        public static string 꼵() => hc[6] ?? hd(6);
        public static string 꼹() => hc[7] ?? hd(7);
        public static string 꼺() => hc[8] ?? hd(8);
        public static string 꽀() => hc[9] ?? hd(9);
        public static string 꽃() => hc[10] ?? hd(10);
        public static string 꽄() => hc[11] ?? hd(11);
        public static string 꽆() => hc[12] ?? hd(12);
        public static string 꽇() => hc[13] ?? hd(13);
        public static string 꽋() => hc[14] ?? hd(14);
        public static string 꽍() => hc[15] ?? hd(15);
        public static string 꽎() => hc[16] ?? hd(16);
        public static string 꽏() => hc[17] ?? hd(17);
        public static string 꽒() => hc[18] ?? hd(18);
        public static string 꽗() => hc[19] ?? hd(19);
        public static string 꽣() => hc[20] ?? hd(20);
        public static string 꽦() => hc[21] ?? hd(21);
        public static string 꽩() => hc[22] ?? hd(22);
        public static string 꽪() => hc[23] ?? hd(23);
        public static string 꽫() => hc[24] ?? hd(24);
        public static string 꽮() => hc[25] ?? hd(25);
        public static string 꽰() => hc[26] ?? hd(26);
        public static string 꽵() => hc[27] ?? hd(27);
        public static string 꽷() => hc[28] ?? hd(28);
        public static string 꽼() => hc[29] ?? hd(29);
        public static string 꽿() => hc[30] ?? hd(30);
        public static string 꾃() => hc[31] ?? hd(31);
        public static string 꾅() => hc[32] ?? hd(32);
        public static string 꾈() => hc[33] ?? hd(33);
        public static string 꾉() => hc[34] ?? hd(34);
        public static string 꾐() => hc[35] ?? hd(35);
        public static string 꾑() => hc[36] ?? hd(36);
        public static string 꽀(string tabela) => hc[37] ?? hd(37, tabela);
        public static string 꽫(string tabela) => hc[38] ?? hd(38, tabela);

        private static readonly string[] hc = new string[39];

        private static string hd(int index, params string[] valores)
        {
            if (typeof(꼻꾓).Assembly.GetManifestResourceStream("꼻.꼻꾓") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꾓: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꾓: a codificação do recurso não é conhecida.");
        }
    }
}
