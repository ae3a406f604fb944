namespace DorleVexCore.Atendimento.Constants
{
    /// <summary>
    /// Hidden string table DorleVexCore.Atendimento.Constants.Constantes (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Constantes
    {
        public static string ROWNAME => hc[0] ?? hd(0, 0, 0);
        public static string ROWPAR => hc[1] ?? hd(1, 0, 0);
        public static string ROWVALUE => hc[2] ?? hd(2, 0, 0);
        public static string CURRENT_CULTURE => hc[3] ?? hd(3, 0, 0);
        public static string PROCESSING => hc[4] ?? hd(4, 0, 0);
        public static string NOTYETPROCESSED => hc[5] ?? hd(5, 0, 0);
        public static string STARTINGDATE => hc[6] ?? hd(6, 0, 0);
        public static string INVALID_DATETIME => hc[7] ?? hd(7, 0, 0);

        private static readonly string[] hc = new string[8];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Constantes).Assembly.GetManifestResourceStream("DorleVexCore.Atendimento.Constants.Constantes") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DorleVexCore.Atendimento.Constants.Constantes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DorleVexCore.Atendimento.Constants.Constantes: a codificação do recurso não é conhecida.");
        }
    }
}
