namespace BackupNuvem.Comum
{
/// <summary>
/// Hidden table of the backend API keys per environment, in the form of the project's other tables: each accessor reads its slot of hc, and
/// hd only when the slot is null. The table's data resource is not part of the project, and where
/// each entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing here is
/// decoded or made up.
/// </summary>
internal static partial class ChavesApi
{
    public static string Desenvolvimento() => hc[0] ?? hd(0, 0, 0);
    public static string Homologacao() => hc[1] ?? hd(1, 0, 0);
    public static string Producao() => hc[2] ?? hd(2, 0, 0);

    private static readonly string[] hc = new string[3];

    private static string hd(int index, int start, int length)
    {
        if (typeof(ChavesApi).Assembly.GetManifestResourceStream("BackupNuvem.Comum.ChavesApi") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos BackupNuvem.Comum.ChavesApi: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos BackupNuvem.Comum.ChavesApi: a codificação do recurso não é conhecida.");
    }
}
}
