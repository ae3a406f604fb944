namespace TrayDorleVex
{
    /// <summary>
    /// Hidden string table TrayDorleVex.TextosMonitor (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class TextosMonitor
    {
        public static string SenhaReserva() => hc[0] ?? hd(0, 0, 0);
        public static string CaminhoFontesDados() => hc[1] ?? hd(1, 0, 0);
        public static string ValorServidor() => hc[2] ?? hd(2, 0, 0);
        public static string EnderecoMonitoramento() => hc[3] ?? hd(3, 0, 0);

        private static readonly string[] hc = new string[4];

        private static string hd(int index, int start, int length)
        {
            if (typeof(TextosMonitor).Assembly.GetManifestResourceStream("TrayDorleVex.TextosMonitor") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos TrayDorleVex.TextosMonitor: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos TrayDorleVex.TextosMonitor: a codificação do recurso não é conhecida.");
        }
    }
}
