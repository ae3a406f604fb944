namespace Integracao
{
    /// <summary>
    /// Hidden string table Integracao.EnderecosServicos (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class EnderecosServicos
    {
        public static string Autenticacao() => hc[0] ?? hd(0, 0, 0);

        private static readonly string[] hc = new string[1];

        private static string hd(int index, int start, int length)
        {
            if (typeof(EnderecosServicos).Assembly.GetManifestResourceStream("Integracao.EnderecosServicos") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos Integracao.EnderecosServicos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos Integracao.EnderecosServicos: a codificação do recurso não é conhecida.");
        }
    }
}
