namespace TorreTro.Persistence
{
/// <summary>
/// Hidden string table that these files read as Queries (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class Queries
{
    public static string SelectCompanyBlock() => hc[0] ?? hd(0, 0, 0);
    public static string IntegrationApiAddress() => hc[1] ?? hd(1, 0, 0);
    public static string SelectActiveLicense() => hc[2] ?? hd(2, 0, 0);
    public static string LicenseTable() => hc[3] ?? hd(3, 0, 0);
    public static string SelectIntegrationEnabled() => hc[4] ?? hd(4, 0, 0);
    public static string IntegrationTable() => hc[5] ?? hd(5, 0, 0);

    private static readonly string[] hc = new string[6];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Queries).Assembly.GetManifestResourceStream("TorreTro.Persistence.Queries") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos TorreTro.Persistence.Queries: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos TorreTro.Persistence.Queries: a codificação do recurso não é conhecida.");
    }
}
}
