namespace TorreTro.Persistence
{
/// <summary>
/// Hidden string table that these files read as Queries (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// Entries 1 to 5 are read only by classes written for the project (TorreTro.Core ApiSettings,
/// EnvironmentValidator): they are not the product's hidden values but values the project does
/// not have, so hv fails plainly, saying so.
/// </summary>
internal static partial class Queries
{
    public static string SelectCompanyBlock() => hc[0] ?? hd(0, 0, 0);
    public static string IntegrationApiAddress() => hv(1);
    public static string SelectActiveLicense() => hv(2);
    public static string LicenseTable() => hv(3);
    public static string SelectIntegrationEnabled() => hv(4);
    public static string IntegrationTable() => hv(5);

    private static readonly string[] hc = new string[6];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Queries).Assembly.GetManifestResourceStream("TorreTro.Persistence.Queries") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos TorreTro.Persistence.Queries: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos TorreTro.Persistence.Queries: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("TorreTro.Persistence.Queries: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
