namespace Properties
{
    /// <summary>
    /// Hidden string table Properties.Messages (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Messages
    {
        public static string AssistedReceiptError() => hc[0] ?? hd(0, 0, 0);
        public static string BenefitsError() => hc[1] ?? hd(1, 0, 0);
        public static string BrClientWebSocketError() => hc[2] ?? hd(2, 0, 0);
        public static string PayrollLoanError() => hc[3] ?? hd(3, 0, 0);
        public static string BoxeError() => hc[4] ?? hd(4, 0, 0);
        public static string ContaAzulChargesError() => hc[5] ?? hd(5, 0, 0);
        public static string IcebergEntriesError() => hc[6] ?? hd(6, 0, 0);
        public static string IcebergFinancialAccountsReturn() => hc[7] ?? hd(7, 0, 0);
        public static string IcebergFinancialAccountsError() => hc[8] ?? hd(8, 0, 0);
        public static string IcebergAccountEntriesReturn() => hc[9] ?? hd(9, 0, 0);
        public static string IcebergAccountEntriesError() => hc[10] ?? hd(10, 0, 0);
        public static string IcebergAccountProcessingReturn() => hc[11] ?? hd(11, 0, 0);
        public static string IcebergAccountProcessingError() => hc[12] ?? hd(12, 0, 0);
        public static string IcebergFinancialAccountsGeneralError() => hc[13] ?? hd(13, 0, 0);
        public static string AccountingEntriesError() => hc[14] ?? hd(14, 0, 0);
        public static string ContaAzulChartOfAccountsError() => hc[15] ?? hd(15, 0, 0);

        private static readonly string[] hc = new string[16];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Messages).Assembly.GetManifestResourceStream("Properties.Messages") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos Properties.Messages: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos Properties.Messages: a codificação do recurso não é conhecida.");
        }
    }
}
