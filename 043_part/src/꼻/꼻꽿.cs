namespace 꼻
{
    /// <summary>
    /// The SQL of the SMS campaign (CampanhaSms reads its lists with these through ConsultaCampanhaSms), hidden the way
    /// the project hides its strings, in the form of a.gv; the detail queries take the code of the
    /// record they belong to. The data resource is not part of the project, so every entry fails
    /// (hd), and how a code enters its text is part of that resource.
    /// </summary>
    public static class 꼻꽿
    {
        public static string 꼨() => hc[0] ?? hd(0);
        public static string 꼻() => hc[1] ?? hd(1);
        public static string 꽀() => hc[2] ?? hd(2);
        public static string 꽒() => hc[3] ?? hd(3);
        public static string 꽫() => hc[4] ?? hd(4);
        public static string 꼨(string codigo) => hc[5] ?? hd(5, codigo);
        public static string 꼰(string codigo) => hc[6] ?? hd(6, codigo);
        public static string 꼲(string codigo) => hc[7] ?? hd(7, codigo);
        public static string 꼵(string codigo) => hc[8] ?? hd(8, codigo);
        public static string 꼻(string codigo) => hc[9] ?? hd(9, codigo);
        public static string 꽀(string codigo) => hc[10] ?? hd(10, codigo);
        public static string 꽄(string codigo) => hc[11] ?? hd(11, codigo);
        public static string 꽇(string codigo) => hc[12] ?? hd(12, codigo);
        public static string 꽋(string codigo) => hc[13] ?? hd(13, codigo);
        public static string 꽒(string codigo) => hc[14] ?? hd(14, codigo);
        public static string 꽪(string codigo) => hc[15] ?? hd(15, codigo);
        public static string 꽫(string codigo) => hc[16] ?? hd(16, codigo);
        public static string 꽰(string codigo) => hc[17] ?? hd(17, codigo);
        public static string 꽷(string codigo) => hc[18] ?? hd(18, codigo);
        public static string 꽿(string codigo) => hc[19] ?? hd(19, codigo);
        public static string 꾅(string codigo) => hc[20] ?? hd(20, codigo);
        public static string 꾈(string codigo) => hc[21] ?? hd(21, codigo);
        public static string 꾉(string codigo) => hc[22] ?? hd(22, codigo);
        public static string 꾐(string codigo) => hc[23] ?? hd(23, codigo);

        private static readonly string[] hc = new string[24];

        private static string hd(int index, params string[] valores)
        {
            if (typeof(꼻꽿).Assembly.GetManifestResourceStream("꼻.꼻꽿") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꽿: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꽿: a codificação do recurso não é conhecida.");
        }
    }
}
