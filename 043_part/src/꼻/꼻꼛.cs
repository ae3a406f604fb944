namespace 꼻
{
    /// <summary>
    /// The SQL of the DeRE transmission (the senders and the return processors run these), hidden
    /// the way the project hides its strings, in the form of a.gv: the data resource is not part of
    /// the project, so every entry fails (hd).
    /// </summary>
    public static class 꼻꼛
    {
        public static string 꽀() => hc[0] ?? hd(0, 0, 0);
        public static string 꽗() => hc[1] ?? hd(1, 0, 0);
        public static string 꽣() => hc[2] ?? hd(2, 0, 0);
        public static string 꽩() => hc[3] ?? hd(3, 0, 0);
        public static string 꽮() => hc[4] ?? hd(4, 0, 0);
        public static string 꾈() => hc[5] ?? hd(5, 0, 0);

        private static readonly string[] hc = new string[6];

        private static string hd(int index, int start, int length)
        {
            if (typeof(꼻꼛).Assembly.GetManifestResourceStream("꼻.꼻꼛") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꼛: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꼛: a codificação do recurso não é conhecida.");
        }
    }
}
