namespace DorleVexCore.Atendimento.Constants
{
    /// <summary>
    /// Hidden string table DorleVexCore.Atendimento.Constants.Util (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Util
    {
        public static string DATE_FORMAT => hc[0] ?? hd(0, 0, 0);

        private static readonly string[] hc = new string[1];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Util).Assembly.GetManifestResourceStream("DorleVexCore.Atendimento.Constants.Util") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DorleVexCore.Atendimento.Constants.Util: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DorleVexCore.Atendimento.Constants.Util: a codificação do recurso não é conhecida.");
        }
    }
}
