namespace 꾈
{
    /// <summary>
    /// SQL the 꾈 data classes run (ConsultaBanco's checks, the BR client's company queue), hidden
    /// the way the project hides its strings, in the form of a.gv: the data resource is not part
    /// of the project, so every entry fails (hd).
    /// </summary>
    public static class 꾈꾀
    {
        public static string 꼺꾔 => hc[0] ?? hd(0, 0, 0);
        public static string 꼺꽢 => hc[1] ?? hd(1, 0, 0);
        public static string 꼺꼾 => hc[2] ?? hd(2, 0, 0);

        private static readonly string[] hc = new string[3];

        private static string hd(int index, int start, int length)
        {
            if (typeof(꾈꾀).Assembly.GetManifestResourceStream("꾈.꾈꾀") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꾈.꾈꾀: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꾈.꾈꾀: a codificação do recurso não é conhecida.");
        }
    }
}
