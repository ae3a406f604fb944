namespace EnvioNotas
{
    /// <summary>
    /// Hidden string table EnvioNotas.WsApiPost (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class WsApiPost
    {
        public static class SendInvoice
        {
            public static string TypeNota => hc[0] ?? hd(0, 0, 0);
            public static string TypeRps => hc[1] ?? hd(1, 0, 0);
            public static string InitialSendInvoiceDataDefinition => hc[2] ?? hd(2, 0, 0);
            public static string TypeOpen => hc[3] ?? hd(3, 0, 0);
            public static string TypeClose => hc[4] ?? hd(4, 0, 0);
            public static string XsiOpen => hc[5] ?? hd(5, 0, 0);
            public static string SendInvoicepost_request => hc[6] ?? hd(6, 0, 0);
            public static string FinalSendInvoiceDataDefinition => hc[7] ?? hd(7, 0, 0);
            public static string CodeMunicipioOpen => hc[8] ?? hd(8, 0, 0);
            public static string CodeMunicipioClose => hc[9] ?? hd(9, 0, 0);
            public static string SerieOpen => hc[10] ?? hd(10, 0, 0);
            public static string SerieClose => hc[11] ?? hd(11, 0, 0);
            public static string RPSXmlOpen => hc[12] ?? hd(12, 0, 0);
            public static string RPSXmlClose => hc[13] ?? hd(13, 0, 0);
            public static string PostRpsSegment1 => hc[14] ?? hd(14, 0, 0);
            public static string PostRpsSegment2 => hc[15] ?? hd(15, 0, 0);
            public static string PostRpsSegment3 => hc[16] ?? hd(16, 0, 0);
            public static string PostRpsSegment4 => hc[17] ?? hd(17, 0, 0);
        }

        private static readonly string[] hc = new string[18];

        private static string hd(int index, int start, int length)
        {
            if (typeof(WsApiPost).Assembly.GetManifestResourceStream("EnvioNotas.WsApiPost") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos EnvioNotas.WsApiPost: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos EnvioNotas.WsApiPost: a codificação do recurso não é conhecida.");
        }
    }
}
