namespace EnvioNotas
{
    /// <summary>
    /// Hidden string table EnvioNotas.HttpMessageHeaders (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class HttpMessageHeaders
    {
        public static string httpActionNota => hc[0] ?? hd(0, 0, 0);
        public static string httpActionRps => hc[1] ?? hd(1, 0, 0);
        public static string httpXml => hc[2] ?? hd(2, 0, 0);
        public static string httpMethod => hc[3] ?? hd(3, 0, 0);
        public static string httpContentType => hc[4] ?? hd(4, 0, 0);
        public static string httpAccept => hc[5] ?? hd(5, 0, 0);
        public static string e_Forbidden => hc[6] ?? hd(6, 0, 0);
        public static string e_invalid_protocol => hc[7] ?? hd(7, 0, 0);
        public static string e_No_supported => hc[8] ?? hd(8, 0, 0);
        public static string e_Prefix => hc[9] ?? hd(9, 0, 0);

        private static readonly string[] hc = new string[10];

        private static string hd(int index, int start, int length)
        {
            if (typeof(HttpMessageHeaders).Assembly.GetManifestResourceStream("EnvioNotas.HttpMessageHeaders") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos EnvioNotas.HttpMessageHeaders: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos EnvioNotas.HttpMessageHeaders: a codificação do recurso não é conhecida.");
        }
    }
}
