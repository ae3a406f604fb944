namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Hidden string table apiReceitaIntegra.Models.Endpoints (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Endpoints
    {
        public static string UPDATE_CREDENTIAL_LGPD => hc[3] ?? hd(3, 0, 0);
        public static string APURACAO_ASSISTIDA => hc[4] ?? hd(4, 0, 0);

        private static readonly string[] hc = new string[5];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Endpoints).Assembly.GetManifestResourceStream("apiReceitaIntegra.Models.Endpoints") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos apiReceitaIntegra.Models.Endpoints: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos apiReceitaIntegra.Models.Endpoints: a codificação do recurso não é conhecida.");
        }
    }
}
